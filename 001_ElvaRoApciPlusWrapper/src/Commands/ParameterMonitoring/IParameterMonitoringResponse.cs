/*
 * Progress response mapping each monitored parameter of type TParameter to a monitoring value.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring;

public interface IParameterMonitoringResponse<TParameter> : IProgressResponse
where TParameter : IParameter
{
    IReadOnlyDictionary<TParameter, IMonitoringValue> MonitoringValues { get; }
}
