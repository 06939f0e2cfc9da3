namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The power state of the vehicle as the library read it (the domain side of its IVehiclePowerState).
/// </summary>
public class VehiclePowerState : IVehiclePowerState
{
    /// <inheritdoc />
    public bool HasError { get; set; }

    /// <inheritdoc />
    public object Value { get; set; }

    /// <inheritdoc />
    public bool ReadyToCommunicate { get; set; }

    /// <inheritdoc />
    public INodeId RespondingNode { get; set; }

    /// <inheritdoc />
    public bool HasValue { get; set; }
}
