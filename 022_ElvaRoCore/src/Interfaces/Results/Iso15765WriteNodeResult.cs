/*
 * Reports an ISO 15765 node write: progress, an optional error and an optional programming result,
 * all settable after creation.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class Iso15765WriteNodeResult : IIso15765WriteNodeResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }

        public IProgrammingResult? ProgrammingResult { get; set; }
    }
}
