/*
 * A monitored value record paired with an Error of the wrapper's exception type.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMonitoringValue
    {
        IValueRecord Value { get; }
        ApciPlusWrapperException Error { get; }
    }
}
