/*
 * Plain data carrier for one Tea2Plus monitoring update: progress, a nullable cancellation flag,
 * an optional wrapper exception and the monitored values keyed by Tea2Plus parameter.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;

public class Tea2PlusParameterMonitoringResponse : ITea2PlusParameterMonitoringResponse
{
    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }

    /// <inheritdoc />
    public IReadOnlyDictionary<ITea2PlusParameter, IMonitoringValue>? MonitoringValues { get; set; }
}
