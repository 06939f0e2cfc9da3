/*
 * Carries the outcome of clearing a fault: a progress count and any error raised.
 */
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Results
{
    public class ClearFaultResult : IClearFaultResult
    {
        public uint Progress { get; set; }

        public ExceptionBase Error { get; set; }
    }
}
