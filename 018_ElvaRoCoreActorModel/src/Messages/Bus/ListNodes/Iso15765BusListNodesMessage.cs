using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;

/// <summary>
///     Message that requests an Iso15765 message to list nodes.
/// </summary>
internal class Iso15765BusListNodesMessage : BusListNodesMessageBase<IIso15765NodeId, IIso15765CanConnectionInformation,
    IConnection>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso15765BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="mode"></param>
    /// <param name="nodeIds"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public Iso15765BusListNodesMessage(IActorRef replyTo, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null)
        : base(replyTo, mode, nodeIds)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso15765BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="connection"></param>
    /// <param name="connectionInformation"></param>
    /// <param name="mode"></param>
    /// <param name="allCachedNodes"></param>
    /// <param name="nodeIds"></param>
    /// <param name="lastICValidReadout"></param>
    /// <param name="lastICGfxValidReadout"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public Iso15765BusListNodesMessage(IActorRef replyTo, IConnection connection,
        IIso15765CanConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve,
        IImmutableList<IIso15765CanNode>? allCachedNodes = null, IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        IIso15765CanNode? lastICValidReadout = null, IIso15765CanNode? lastICGfxValidReadout = null)
        : base(replyTo, connection, connectionInformation, mode, nodeIds)
    {
        // All three are optional and stay null when the message is built without a connection. The
        // DoIP decision below then treats a missing cache as permitting DoIP.
        AllCachedNodes = allCachedNodes;
        LastICValidReadout = lastICValidReadout;
        LastICGfxValidReadout = lastICGfxValidReadout;
    }

    /// <summary>
    ///     Gets a value indicating whether doip should be utilized when listing canbus nodes.
    /// </summary>
    public bool ShouldListNodesOnDoip => ShouldListNodesUsingDoip();

    /// <summary>
    ///     Gets all cached nodes for ic and mac on bus.
    /// </summary>
    public IImmutableList<IIso15765CanNode>? AllCachedNodes { get; }

    /// <summary>
    ///     Gets the last valid ic msec readout.
    /// </summary>
    public IIso15765CanNode? LastICValidReadout { get; }

    /// <summary>
    ///     Gets the last valid ic gfx msec readout.
    /// </summary>
    public IIso15765CanNode? LastICGfxValidReadout { get; }

    /// <summary>
    /// DoIP is used only when the connection carries ISO 13400 information and reports DoIP
    /// support. If no node ids are requested, that is enough. Otherwise at least one requested id
    /// must match a cached node that supported DoIP. A null cache counts as a match, so with ids
    /// [A] and no cache the result is true. With a cache holding only A without DoIP support, it is
    /// false.
    /// </summary>
    private bool ShouldListNodesUsingDoip() =>
        ConnectionInformation?.Iso13400ConnectionInformation != null
        && (ConnectionInformation?.IsDoipSupported ?? false)
        && (NodeIds.IsNullOrEmpty()
            || !NodeIds.IsNullOrEmpty()
            && NodeIds.Any(requestedNodeId =>
                AllCachedNodes?.Any(cachedNode =>
                    // cached node can only be used if we have cached a node with doip support before, 
                    // eg. with the same adapter/connection as now, and not if we selected another 
                    // adapter/connection with can only
                    cachedNode.IsDoipSupported && cachedNode.CompareNodeId(requestedNodeId)) ?? true));
}
