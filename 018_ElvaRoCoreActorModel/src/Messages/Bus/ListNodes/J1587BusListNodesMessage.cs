using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;

/// <summary>
///     Message that requests an j1587 message to list nodes.
/// </summary>
internal class J1587BusListNodesMessage
    : BusListNodesMessageBase<IMid, IJ1587ConnectionInformation, IConnection>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="J1587BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="mode"></param>
    /// <param name="nodeIds"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public J1587BusListNodesMessage(IActorRef replyTo, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IMid>? nodeIds = null)
        : base(replyTo, mode, nodeIds)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="J1587BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="connection"></param>
    /// <param name="connectionInformation"></param>
    /// <param name="mode"></param>
    /// <param name="nodeIds"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public J1587BusListNodesMessage(IActorRef replyTo, IConnection connection,
        IJ1587ConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IMid>? nodeIds = null)
        : base(replyTo, connection, connectionInformation, mode, nodeIds)
    {
    }
}
