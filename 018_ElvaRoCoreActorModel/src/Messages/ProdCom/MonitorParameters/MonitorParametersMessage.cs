/*
 * Carries a request to monitor parameters for one partner. The result observer goes to
 * RequestMessageBase. The partner id, the list of parameter inputs, a cancellation token and a
 * monitoring interval are kept as read-only properties for the handler that receives the message.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;

internal class MonitorParametersMessage : RequestMessageBase<IMonitorParametersResult>
{
    public MonitorParametersMessage(
        IObserver<IMonitorParametersResult> observer,
        string partnerId,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
        CancellationToken cancellationToken,
        TimeSpan monitoringInterval) : base(observer)
    {
        // A null partner id or a null input list throws ArgumentNullException before any property
        // is set.
        ArgumentNullException.ThrowIfNull(partnerId);
        ArgumentNullException.ThrowIfNull(monitorParameterInputs);
        ArgumentNullException.ThrowIfNull(cancellationToken);
        ArgumentNullException.ThrowIfNull(monitoringInterval);

        PartnerId = partnerId;
        MonitorParameterInputs = monitorParameterInputs;
        CancellationToken = cancellationToken;
        MonitoringInterval = monitoringInterval;
    }

    public string PartnerId { get; }
    public IReadOnlyList<IMonitorParameterInput> MonitorParameterInputs { get; }
    public CancellationToken CancellationToken { get; }
    public TimeSpan MonitoringInterval { get; }
}
