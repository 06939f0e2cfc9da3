/*
 * Builds a Tea2 parameter-monitoring request for a J1587 node and passes it to ApciPlusService to
 * get an observable stream of monitoring responses. This request carries no security data source
 * and no fingerprint. Node ids in the returned parameter values are left unchanged.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;

namespace ElvaRo.Core.ActorModel.Actors.Node.MonitorParameters;

internal class J1587NodeParameterMonitorActor : NodeParameterMonitorActorBase<IJ1587Node, ITea2ParameterMonitoringResponse>
{
    public J1587NodeParameterMonitorActor(
        IApciPlusService apciPlusService,
        IDataSourceFactory dataSourceFactory,
        IMapperService mapperService,
        ILogService logService)
        : base(
            apciPlusService,
            dataSourceFactory,
            mapperService,
            logService)
    {
    }

    protected override async Task<IObservable<ITea2ParameterMonitoringResponse>> CreateParameterMonitoringRequestObservable(
        NodeMonitorParametersMessage<IJ1587Node> message,
        CancellationToken cancellationToken)
    {
        // The (uint) cast drops the fractional milliseconds, so an interval of 1500.9 ms is sent
        // as 1500. The parameters are copied into a new list, so the request holds its own list.
        var parameterMonitoringRequest = new Tea2ParameterMonitoringRequest
        {
            Connection = message.Connection,
            AlwaysReportProgress = true,
            ReportCompleteHistoryOnCompletion = false,
            MonitoringInterval = (uint)message.MonitoringInterval.TotalMilliseconds,
            Node = MapperService.Map<ITea2Node>(message.Node),
            Parameters = message.Parameters.ToList(),
        };
        return await ApciPlusService.HandleAsync(parameterMonitoringRequest, cancellationToken);
    }

    /// <summary>
    /// Intentionally empty. Parameter values keep whatever node ids the service returned.
    /// </summary>
    protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, INode node)
    {
        // not needed for J1587 nodes
    }
}
