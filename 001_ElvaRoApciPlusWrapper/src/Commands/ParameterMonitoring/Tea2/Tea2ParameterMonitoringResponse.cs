/*
 * Plain data carrier for one Tea2 monitoring update: progress, a nullable cancellation flag, an
 * optional wrapper exception and the monitored values keyed by Tea2 parameter.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;

public class Tea2ParameterMonitoringResponse : ITea2ParameterMonitoringResponse
{
    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }

    /// <inheritdoc />
    public IReadOnlyDictionary<ITea2Parameter, IMonitoringValue>? MonitoringValues { get; set; }
}
