namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// A command used to list vehicle updates.
/// </summary>
public class SovdVehicleUpdateListCommand : ISovdVehicleUpdateListCommand
{
    /// <summary>
    /// Carries no data. Its type alone selects the listing of updates.
    /// </summary>
    public SovdVehicleUpdateListCommand()
    {
    }
}
