using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;

/// <summary>
/// Represents a specific request for updating parameters of a vehicle using tea v2 communication.
/// </summary>
/// <remarks>
/// This class provides all necessary information to perform a tea2-specific parameter update.
/// It includes the parameters to be updated, or in the case of Tea2, a Fingerprint, defining the overall system to
/// update, Connection specifics,
/// Vehicle details, Data Source information, and settings for the update operation.
///
/// Use this class when you need to direct a parameter update at a vehicle that uses tea2 communication. The more
/// general <see cref="VehicleParameterUpdateRequest"/>
/// also supports tea1 parameter updates and is likely more fitting is most cases.
///
/// Note that for some parameters that relate to communication levels, the update may require a key to be provided to
/// unlock the parameter for updating. For that
/// purpose, the <see cref="ElvaRo.ApciPlusWrapper.Domain.IDataSource.KeyCalculationProvider"/> is used, with ECU and
/// Tester resources from the fingerprint.
/// </remarks>
public class Tea2VehicleParameterUpdateRequest : IRequest<ITea2ParameterUpdateResponse>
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
    /// Gets or sets the tea2-specific fingerprint which helps identify a subset of vehicle nodes.
    /// </summary>
    public required ITea2Fingerprint Fingerprint { get; set; }

    /// <summary>
    /// Gets or sets the parameter context.
    /// </summary>
    public required IParameterContext ParameterContext { get; set; }

    /// <summary>
    /// Gets the collection of parameter values to update the vehicle with.
    /// </summary>
    public required IReadOnlyList<ITea2Parameter> Parameters { get; set; }

    /// <summary>
    /// Gets or sets properties for handling the parameter update process.
    /// </summary>
    public required IParameterUpdateProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the vehicle details including model and serial number.
    /// </summary>
    public required IVehicle Vehicle { get; set; }
}
