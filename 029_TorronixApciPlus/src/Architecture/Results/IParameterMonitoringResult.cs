using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Histories of the monitored parameters, one per parameter.
/// </summary>
public interface IParameterMonitoringResult : IEnumerable<ParameterHistory>
{
    int Count { get; }
    ParameterHistory this[int index] { get; }
    ParameterHistory this[string code] { get; }
}
