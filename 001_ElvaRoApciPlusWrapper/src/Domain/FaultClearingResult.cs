/*
 * Carries the wrapper exception from a fault-clearing attempt in Error.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class FaultClearingResult : IFaultClearingResult
    {
        public ApciPlusWrapperException Error { get; set; }
    }
}
