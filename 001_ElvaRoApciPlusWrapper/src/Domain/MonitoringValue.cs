/*
 * One monitored reading: an optional value record and an optional wrapper exception.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class MonitoringValue : IMonitoringValue
{
    public IValueRecord? Value { get; set; }

    public ApciPlusWrapperException? Error { get; set; }
}
