/*
 * Reports one fault, null when none is set, together with progress and an optional error.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class FaultResult : IFaultResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }

        public IFault? Fault { get; set; }
    }
}
