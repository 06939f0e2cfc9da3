using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;

/// <summary>
/// Represents a specific request for updating parameters of a vehicle using tea2plus communication.
/// </summary>
/// <remarks>
/// This class provides all necessary information to perform a tea2plus-specific parameter update.
/// It includes the parameters to be updated, a Fingerprint, defining the overall system to
/// update, Connection specifics,
/// Vehicle details, Data Source information, and settings for the update operation.
///
/// Use this class when you need to direct a parameter update at a vehicle that uses tea2plus communication. The more
/// general <see cref="VehicleParameterUpdateRequest"/>
/// also supports tea1 parameter updates and is likely more fitting is most cases.
///
/// Note that for some parameters that relate to communication levels, the update may require a key to be provided to
/// unlock the parameter for updating. For that
/// purpose, the <see cref="ElvaRo.ApciPlusWrapper.Domain.IDataSource.KeyCalculationProvider"/> is used, with ECU and
/// Tester resources from the fingerprint.
/// </remarks>
public class Tea2PlusVehicleParameterUpdateRequest : IRequest<ITea2PlusParameterUpdateResponse>
{
    /// <summary>
    /// Gets or sets the connection used for the parameter update operation.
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
    /// Gets the collection of parameter values to update the vehicle with.
    /// </summary>
    public required IReadOnlyList<ITea2PlusParameter> Parameters { get; set; }

    /// <summary>
    /// Gets or sets properties for handling the parameter update process.
    /// </summary>
    public required IParameterUpdateProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the vehicle details including model and serial number.
    /// </summary>
    public required IVehicle Vehicle { get; set; }

    /// <summary>
    /// Gets or sets the tea2plus-specific fingerprint which helps identify a subset of vehicle nodes.
    /// </summary>
    public required ITea2PlusFingerprint Fingerprint { get; set; }

    /// <summary>
    /// Specifies whether to use the ECU KEY_OFF on reset command when resetting the vehicle.
    /// </summary>
    public bool UseEcuKeyOffOnReset { get; set; }

    /// <summary>
    /// Gets or sets the preferred access type for the parameter update operation.
    /// </summary>
    public ParameterAccessType PreferredAccessType { get; set; }
}
