using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;

public interface ITea2PlusFaultClearingResponse : IFaultClearingResponse
{
    new IReadOnlyList<ITea2PlusFaultClearingResult> Result { get; }

    /// <summary>
    /// No cast is needed, because IReadOnlyList covariance exposes the Tea2Plus results as base
    /// results.
    /// </summary>
    IReadOnlyList<IFaultClearingResult> IFaultClearingResponse.Result => Result;
}
