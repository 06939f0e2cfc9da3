namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it lists the SOVD vehicle updates.
/// </summary>
public interface ISovdVehicleUpdateListCommand : ICommand
{
}
