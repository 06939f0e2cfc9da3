using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;

/// <summary>
/// Binds monitored values to ITea2Parameter; adds no members.
/// </summary>
public interface ITea2ParameterMonitoringResponse : IParameterMonitoringResponse<ITea2Parameter>
{
}
