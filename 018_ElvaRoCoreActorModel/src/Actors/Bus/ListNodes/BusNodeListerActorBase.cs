/*
 * Abstract generic base for actors that list nodes on a bus. The constraints tie the node, node id
 * and connection information types to the core node and architecture interfaces. It stores the
 * mapper and log services for subclasses to use.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

internal abstract class BusNodeListerActorBase<TNode, TNodeId, TConnectionInformation> : ProdComActorBase
    where TNode : INode
    where TNodeId : INodeId
    where TConnectionInformation : IConnectionInformation
{
    protected BusNodeListerActorBase(IMapperService mapperService, ILogService logService)
    {
        MapperService = mapperService;
        LogService = logService;
    }

    protected IMapperService MapperService { get; }
    protected ILogService LogService { get; }

    /// <summary>
    /// Each subclass decides how a found node is wrapped into the message that adds it to the
    /// cache.
    /// </summary>
    protected abstract BusAddNodeToCacheMessage<TNode> CreateBusAddNodeToCacheMessage(INode node);
}
