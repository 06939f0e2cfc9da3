using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleMode.Tea2Plus;

/// <summary>
/// Represents a specific request for switching vehicle diagnostics mode using tea2plus communication.
/// </summary>
/// <remarks>
/// See the documentation of <see cref="VehicleModeRequest"/> for more information.
/// </remarks>
public class Tea2PlusVehicleModeRequest : IRequest<ITea2PlusVehicleModeResponse>
{
    /// <summary>
    /// Gets or sets the connection used for the fault operation.
    /// </summary>
    public required IConnection Connection { get; set; }

    /// <summary>
    /// Determines the execution priority of an asynchronous queued command. A higher value indicates a higher
    /// priority.
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// Gets or sets the data source providing access to vehicle BIDs.
    /// If set to null, a file-based default data source will be used.
    /// </summary>
    public required IDataSource DataSource { get; set; }

    /// <summary>
    /// Gets or sets the filter used to define fault encoding.
    /// </summary>
    public required IFaultFilter Filter { get; set; }


    /// <summary>
    /// Gets or sets properties for handling the fault requests.
    /// </summary>
    public required IFaultProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the vehicle details including model and serial number.
    /// </summary>
    public required IVehicle Vehicle { get; set; }
}
