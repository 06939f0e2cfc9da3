using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleMode.Tea2Plus;

/// <summary>
/// Represents the response to a tea2plus diagnostic vehicle mode request. Encapsulates information about the
/// progress, results, and any errors associated with the request.
/// </summary>
public class Tea2PlusVehicleModeResponse : ITea2PlusVehicleModeResponse
{
    /// <summary>
    /// Gets the results of the vehicle mode operation.
    /// </summary>
    /// <remarks>
    /// This property may be empty if the operation wasn't successfully executed.
    /// In such cases, please check the Error property for more information.
    /// </remarks>
    public IReadOnlyList<IVehicleModeResult> Results { get; }
    /// <summary>
    /// Gets or sets the progress value of the current operation.
    /// </summary>
    public uint Progress { get; set; }
    /// <summary>
    /// Indicates whether a request was cancelled.
    /// </summary>
    public bool? Cancelled { get; set; }
    /// <summary>
    /// Represents an error encountered during a read operation.
    /// </summary>
    /// <remarks>
    /// This property is not null in scenarios where an exception occurred while attempting to read data
    /// from a vehicle. Common conditions for this include:
    /// <list type="bullet">
    ///   <item>
    ///     <description>Communication issues with the vehicle.</description>
    ///     <description>Incorrect parameter paths or missing sub-context encoding.</description>
    ///   </item>
    ///   <item>
    ///     <description>Failure to establish a connection to the specified vehicle.</description>
    ///   </item>
    /// </list>
    /// </remarks>
    public ApciPlusWrapperException? Error { get; set; }
}
