/*
 * Lists nodes on an ISO 15765 CAN connection. It builds a Tea2Plus node request from a list-nodes
 * message, narrows it by physical address or by node name when IDs are given, and hands it to the
 * APCI Plus service, which returns an observable of node responses. The other overrides keep only
 * ISO 15765 nodes for caching, attach the held connection information to them, and switch off
 * session extension.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using NodeName = ElvaRo.ApciPlusWrapper.Domain.NodeName;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes
{
    internal class Iso15765BusNodeListerChildActor : BusCanNodeListerActorBase<IIso15765CanNode, IIso15765NodeId, ITea2PlusNodeResponse, IIso15765CanConnectionInformation, IConnection>
    {
        public Iso15765BusNodeListerChildActor(IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService, ITea2PlusExtendedSessionService tea2PlusExtendedSessionService)
            : base(apciPlusService, mapperService, logService, tea2PlusExtendedSessionService)
        {
        }

        protected override async Task<IObservable<ITea2PlusNodeResponse>> CreateNodeRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
        {
            var tea2PlusNodeRequest = new Tea2PlusNodeRequest()
            {
                Connection = message.Connection,
                Properties = new Tea2PlusNodeRequestProperties()
                {
                    Flags = unchecked((Tea2PlusNodeProperties)(-161))
                }
            };

            // A null or empty ID list leaves Filter unset, so no node filter is applied.
            if (!message.NodeIds.IsNullOrEmpty())
            {
                // The address filter is used only when every ID carries a physical address. A
                // single ID of any other kind sends the whole list through the name filter
                // instead.
                if (message.NodeIds.All(nodeId => nodeId is IPhysicalAddressNodeId))
                {
                    var physicalAddressNodeIds = message.NodeIds.Cast<IPhysicalAddressNodeId>().ToList();
                    var tea2PlusNodeIds = MapperService.Map<IReadOnlyList<Tea2PlusNodeId>>(physicalAddressNodeIds);
                    var nodeIdFilter = new NodeIdFilter()
                    {
                        NodeIdList = tea2PlusNodeIds
                    };
                    tea2PlusNodeRequest.Filter = nodeIdFilter;
                }
                else
                {
                    var nodeNames = MapperService.Map<IReadOnlyList<NodeName>>(message.NodeIds);
                    var nodeNameFilter = new NodeNameFilter()
                    {
                        NodeNames = nodeNames
                    };
                    tea2PlusNodeRequest.Filter = nodeNameFilter;
                }
            }

            // The caller's token goes with the request so that its source can cancel it.
            return await ApciPlusService.HandleAsync(tea2PlusNodeRequest, cancellationTokenSource.Token);
        }

        protected override BusAddNodeToCacheMessage<IIso15765CanNode> CreateBusAddNodeToCacheMessage(INode node)
        {
            if (node is IIso15765CanNode iso15765Node)
            {
                return new BusAddNodeToCacheMessage<IIso15765CanNode>(iso15765Node);
            }

            // Nodes of any other type yield null rather than a cache message.
            return null;
        }

        protected override void EnrichNode(IIso15765CanNode node)
        {
            // Add ConnectionInformation to node if it is available
            if (node == null || ConnectionInformation == null)
            {
                return;
            }

            // ConnectionInformation is inherited state, so every enriched node receives the same
            // instance.
            node.SetConnectionInformation(ConnectionInformation);
        }

        protected override bool ShouldExtendSession()
        {
            return false;
        }
    }
}
