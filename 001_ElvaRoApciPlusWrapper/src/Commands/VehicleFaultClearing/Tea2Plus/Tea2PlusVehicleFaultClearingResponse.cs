using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;

/// <summary>
/// Represents the response result of a specific request for clearing new fault codes in a Vehicle using the Tea2+ communication protocol.
/// with additional specific information related to fault clearing.
/// </summary>
/// <remarks>
/// Use this class when you need to clear faults for a Vehicle that use Tea2+ communication protocol.
/// </remarks>
public class Tea2PlusVehicleFaultClearingResponse : ITea2PlusVehicleFaultClearingResponse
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

    /// <summary>
    /// Gets the results of a fault clearing operation.
    /// </summary>
    public IReadOnlyList<ITea2PlusVehicleFaultClearingResult> Result { get; set; } = null!;
}
