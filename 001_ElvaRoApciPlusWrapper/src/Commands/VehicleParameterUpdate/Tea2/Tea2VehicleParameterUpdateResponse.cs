using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;

/// <summary>
/// Represents the response model for an unified vehicle parameter update (tea2-specific) request that reports progress or completion of the operation.
/// </summary>
/// <remarks>
/// This class aggregates data related to the progress, status, error details, results, and other relevant
/// information about a tea2-specific vehicle parameter update request.
/// It provides access to the state of read operations and a means to understand the outcome of the request.
/// </remarks>
public class Tea2VehicleParameterUpdateResponse : ITea2VehicleParameterUpdateResponse
{
    /// <summary>
    /// Gets or sets the progress value of the current operation.
    /// </summary>
    public uint Progress { get; set; }
    /// <summary>
    /// Indicates whether a request was cancelled.
    /// </summary>
    public bool? Cancelled { get; set; }
    /// <summary>
    /// Represents an error encountered during a parameter update operation.
    /// </summary>
    /// <remarks>
    /// This property is not null in scenarios where an exception occurred while attempting to read parameters
    /// from a vehicle. Common conditions for this include:
    /// <list type="bullet">
    ///   <item>
    ///     <description>Communication issues with the vehicle.</description>
    ///     <description>Incorrect parameter names or missing sub-context encoding.</description>
    ///   </item>
    ///   <item>
    ///     <description>Failure to establish a connection to the specified vehicle.</description>
    ///   </item>
    /// </list>
    /// </remarks>
    public ApciPlusWrapperException? Error { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<IUpdateNode> Results { get; set; } = null!;

    /// <inheritdoc />
    public IReadOnlyDictionary<ITea2NodeId, List<IFingerprint>> Fingerprints { get; set; } = null!;

    /// <inheritdoc />
    public IParameterContext ParameterContext { get; set; } = null!;

    /// <inheritdoc />
    public IReadOnlyList<KeyValuePair<ITea2Node, ITea2Parameter>> Parameters { get; set; } = null!;
}
