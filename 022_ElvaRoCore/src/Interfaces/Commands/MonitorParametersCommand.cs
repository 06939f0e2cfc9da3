/*
 * Describes a parameter-monitoring request: parameter inputs, a partner id, a cancellation token
 * and a monitoring interval, all stored without checks.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Commands;

public class MonitorParametersCommand : IMonitorParametersCommand
{
    public MonitorParametersCommand(IReadOnlyList<IMonitorParameterInput> parameterInputs, string partnerId, CancellationToken cancellationToken, TimeSpan monitorInterval)
    {
        ParameterInputs = parameterInputs;
        PartnerId = partnerId;
        CancellationToken = cancellationToken;
        MonitoringInterval = monitorInterval;
    }

    public IReadOnlyList<IMonitorParameterInput>? ParameterInputs { get; set; }

    public string PartnerId { get; set; }

    /// <summary>
    /// The token is fixed at construction. Inputs, partner id and interval have public setters and
    /// can be replaced later.
    /// </summary>
    public CancellationToken CancellationToken { get; }

    public TimeSpan MonitoringInterval { get; set; }
}
