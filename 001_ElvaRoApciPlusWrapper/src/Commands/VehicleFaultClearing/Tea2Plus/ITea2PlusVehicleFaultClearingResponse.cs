using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;

/// <summary>
/// Defines the response of a request for clearing fault codes in a Vehicle using the Tea2+ communication protocol.
/// </summary>
public interface ITea2PlusVehicleFaultClearingResponse : IFaultClearingResponse, IProgressResponse, IResponse
{
    /// <summary>
    /// Gets the results of a fault clearing operation.
    /// </summary>
    IReadOnlyList<ITea2PlusVehicleFaultClearingResult> Result { get; }

    /// <summary>
    /// This default implementation exposes the tea2plus result list wherever the general fault
    /// clearing result list is asked for.
    /// </summary>
    IReadOnlyList<IFaultClearingResult> IFaultClearingResponse.Result => Result;
}
