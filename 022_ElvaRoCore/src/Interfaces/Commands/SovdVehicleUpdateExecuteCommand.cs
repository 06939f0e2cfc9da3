namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// A command used to execute updates on the vehicle.
/// </summary>
public class SovdVehicleUpdateExecuteCommand : ISovdVehicleUpdateExecuteCommand
{
    /// <summary>
    /// The package id is stored without a check, so null or empty ids are not rejected here.
    /// </summary>
    public SovdVehicleUpdateExecuteCommand(string updatePackageId)
    {
        UpdatePackageId = updatePackageId;
    }

    /// <summary>
    /// Gets update package id.
    /// </summary>
    public string UpdatePackageId { get; }
}
