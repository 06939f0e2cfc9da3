using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;

/// <summary>
/// Binds monitored values to ITea2PlusParameter; adds no members.
/// </summary>
public interface ITea2PlusParameterMonitoringResponse : IParameterMonitoringResponse<ITea2PlusParameter>
{
}
