/*
 * Progress response carrying the fault clearing results as a list.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing;

public interface IFaultClearingResponse : IProgressResponse
{
    IReadOnlyList<IFaultClearingResult> Result { get; }
}
