using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;

/// <summary>
///     Message that requests an Sovd message to list nodes.
/// </summary>
internal class SovdBusListNodesMessage
    : BusListNodesMessageBase<IIso15765NodeId, ISovdConnectionInformation, ISovdConnection>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="SovdBusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="mode"></param>
    /// <param name="nodeIdList"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public SovdBusListNodesMessage(IActorRef replyTo, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<INodeName>? nodeIdList = null)
        : base(replyTo, mode, (IReadOnlyList<IIso15765NodeId>?)nodeIdList)
    {
    }
    
    /// <summary>
    ///     Initializes a new instance of the <see cref="SovdBusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="sovdConnection"></param>
    /// <param name="sovdConnectionInformation"></param>
    /// <param name="mode"></param>
    /// <param name="nodeIdList"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public SovdBusListNodesMessage(IActorRef replyTo, ISovdConnection sovdConnection, ISovdConnectionInformation sovdConnectionInformation, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<INodeName>? nodeIdList = null)
        : base(replyTo, sovdConnection, sovdConnectionInformation, mode, (IReadOnlyList<IIso15765NodeId>?)nodeIdList)
    {
    }
}
