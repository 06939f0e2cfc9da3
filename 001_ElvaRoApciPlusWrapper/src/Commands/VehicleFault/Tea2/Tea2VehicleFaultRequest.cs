using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;

/// <summary>
/// Represents a request for obtaining faults from a vehicle using tea2 communication.
/// </summary>
public class Tea2VehicleFaultRequest : IRequest<ITea2VehicleFaultResponse>
{
    /// <summary>
    /// Gets or sets the connection used for the fault operation.
    /// </summary>
    public required IConnection Connection { get; set; }

    /// <summary>
    /// Gets or sets the data source providing access to vehicle fault messages definition.
    /// </summary>
    public required IDataSource DataSource { get; set; }

    /// <summary>
    /// Gets or sets the filter used to define fault encoding.
    /// </summary>
    public required IFaultFilter Filter { get; set; }

    /// <summary>
    /// Determines the execution priority of an asynchronous queued command. A higher value indicates a higher
    /// priority.
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// Gets or sets properties for handling the fault requests.
    /// </summary>
    public required ITea2FaultProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the vehicle details including model and serial number.
    /// </summary>
    public required IVehicle Vehicle { get; set; }
}
