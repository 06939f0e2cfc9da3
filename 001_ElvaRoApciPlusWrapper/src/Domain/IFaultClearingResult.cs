/*
 * The outcome of clearing faults, reduced to an Error of the wrapper's exception type.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFaultClearingResult
    {
        ApciPlusWrapperException Error { get; }
    }
}
