/*
 * Builds and sends the node-listing request for an ISO 13400 bus, and sets the hooks its generic
 * lister base calls. A Tea2Plus request asks for hardware components on the message's connection,
 * narrowed by node id or by node name when ids are given. ApciPlusService returns the responses as
 * an observable. Listed nodes are then marked as DoIP-present, session extension is switched on,
 * and no add-to-cache message is produced.
 */
namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using NodeName = ElvaRo.ApciPlusWrapper.Domain.NodeName;

internal class Iso13400BusNodeListerChildActor : BusCanNodeListerActorBase<IIso15765CanNode, IIso15765NodeId,
    ITea2PlusNodeResponse, IIso13400ConnectionInformation, IConnection>
{
    public Iso13400BusNodeListerChildActor(IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService, ITea2PlusExtendedSessionService tea2PlusExtendedSessionService) : base(apciPlusService,
        mapperService, logService, tea2PlusExtendedSessionService)
    {
    }

    protected override global::ElvaRo.Core.ActorModel.Messages.Bus.
        ListNodes.BusAddNodeToCacheMessage<IIso15765CanNode>? CreateBusAddNodeToCacheMessage(
            INode node)
    {
        // Always null, whatever node is passed.
        return null;
    }

    protected override async Task<IObservable<ITea2PlusNodeResponse>> CreateNodeRequestObservable<TMessage>(
        TMessage message, CancellationTokenSource cancellationTokenSource)
    {
        var request = new Tea2PlusNodeRequest
        {
            Connection = message.Connection,
            Properties = new Tea2PlusNodeRequestProperties
            {
                Flags = Tea2PlusNodeProperties.HardwareComponents
            }
        };
        this.LogService.Debug($"Node Ids before casting: {string.Join(", ", message.NodeIds.ToEmptyIfNull())}");
        // A null list yields null rather than false, so both null and empty lists send the request
        // with no filter.
        if (message.NodeIds?.IsNullOrEmpty() == false)
        {
            // The id filter is used only when every id is a physical address; a mixed list, such
            // as one physical address plus one other id, sends all ids as names.
            if (message.NodeIds.All(nodeId => nodeId is IPhysicalAddressNodeId))
            {
                var nodeIds = message.NodeIds?.Cast<IPhysicalAddressNodeId>().ToList();
                var nodeIdList = this.MapperService.Map<IReadOnlyList<Tea2PlusNodeId>>(nodeIds);
                var filter = new NodeIdFilter
                {
                    NodeIdList = nodeIdList
                };
                request.Filter = filter;
            }
            else
            {
                var nodeNameList = this.MapperService.Map<IReadOnlyList<NodeName>>(message.NodeIds);
                var filter = new NodeNameFilter
                {
                    NodeNames = nodeNameList
                };
                request.Filter = filter;
            }
        }

        return await this.ApciPlusService
            .HandleAsync<ITea2PlusNodeResponse>(request, cancellationTokenSource.Token);
    }

    protected override void EnrichNode(IIso15765CanNode node)
    {
        // Nodes of any other concrete type are returned unchanged.
        if (node is not Iso15765CanNode canNode)
        {
            return;
        }

        canNode.IsDoipPresent = true;
    }

    /// <summary>
    /// Always true, with no condition checked.
    /// </summary>
    protected override bool ShouldExtendSession()
    {
        return true;
    }
}
