/*
 * Builds a Tea2Plus parameter-monitoring request for an ISO 15765 CAN node from a monitor message
 * and passes it to ApciPlusService, which returns an observable stream of monitoring responses.
 * The inherited base class takes the node and response types as its generic arguments, and this
 * class supplies two overrides to it. The other override rewrites the node ids in list-type
 * parameter outputs: values that carry a physical address get the CAN node's name instead.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using ParameterMonitoringRequest = ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus.Tea2PlusParameterMonitoringRequest;

namespace ElvaRo.Core.ActorModel.Actors.Node.MonitorParameters;

internal class
    Iso15765NodeParameterMonitorActor : NodeParameterMonitorActorBase<IIso15765CanNode,
    ITea2PlusParameterMonitoringResponse>
{
    public Iso15765NodeParameterMonitorActor(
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

    protected override async Task<IObservable<ITea2PlusParameterMonitoringResponse>> CreateParameterMonitoringRequestObservable(
        NodeMonitorParametersMessage<IIso15765CanNode> message,
        CancellationToken cancellationToken)
    {
        // The security data source, fingerprint and node are built or mapped here from the
        // message, so each call sends a fresh request. Convert.ToUInt32 rounds the interval to the
        // nearest whole millisecond, with halves going to even: 1500.5 ms becomes 1500 and 1501.5
        // ms becomes 1502. It throws an OverflowException for a negative interval.
        var parameterMonitoringRequest = new ParameterMonitoringRequest()
        {
            Connection = message.Connection,
            AlwaysReportProgress = true,
            ReportCompleteHistoryOnCompletion = false,
            SecurityDataSource =
                DataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation),
            MonitoringInterval = Convert.ToUInt32(message.MonitoringInterval.TotalMilliseconds),
            Fingerprint = (IFingerprint)MapperService.Map<ITea2PlusFingerprint>(message.PartnerId),
            Node = MapperService.Map<ITea2PlusNode>(message.Node),
            Parameters = message.Parameters.ToList()
        };
        // The awaited service call yields the response observable itself, and the base class
        // consumes it.
        return await ApciPlusService.HandleAsync(parameterMonitoringRequest, cancellationToken);
    }

    /// <summary>
    /// Does nothing when the list is null or empty, or when the node is not an ISO 15765 CAN node.
    /// Only ListParameterOutput values whose NodeId is a physical address are changed; any other
    /// output type or node id is left alone.
    /// </summary>
    protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, INode node)
    {
        // if dealing with an ISO15765 node, replace physical address node ids
        // in the list parameter outputs with the node name
        if (!parameters.IsNullOrEmpty() && node is IIso15765CanNode iso15765Node)
        {
            // ToList collects every match before the loop starts, so the assignments inside never
            // change a sequence that is still being enumerated.
            foreach (var parameterValueAndNodeId in (from p in parameters
                                                     from pv in p.ParameterValues.OfType<ListParameterOutput>()
                                                     select new { p, pv }
                                                     into a
                                                     where a.pv.NodeId is IPhysicalAddressNodeId
                                                     select new { a, physicalId = (IPhysicalAddressNodeId)a.pv.NodeId }).ToList())
            {
                // update the node id of the parameter value with the node name
                parameterValueAndNodeId.a.pv.NodeId = iso15765Node.NodeName;
            }
        }
    }
}
