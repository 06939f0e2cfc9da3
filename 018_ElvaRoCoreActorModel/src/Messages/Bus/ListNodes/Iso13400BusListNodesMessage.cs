using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;

/// <summary>
///     Message that requests an Iso13400 message to list nodes.
/// </summary>
internal class Iso13400BusListNodesMessage
    : BusListNodesMessageBase<IIso15765NodeId, IIso13400ConnectionInformation, IConnection>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso13400BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">
    ///     A reference to the actor that should receive respons.
    /// </param>
    /// <param name="vocom2V3Adapter">
    ///     The ApciV3 reference
    /// </param>
    /// <param name="connectionInformation">
    ///     The connection information.
    /// </param>
    /// <param name="nodeIds">
    ///     The node identifiers to request.
    /// </param>
    /// <param name="shouldRequestDoipEntity"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public Iso13400BusListNodesMessage(
        IActorRef replyTo,
        IAdapter vocom2V3Adapter,
        IIso13400ConnectionInformation connectionInformation,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        bool shouldRequestDoipEntity = false)
        : base(replyTo, connectionInformation, nodeIds)
    {
        // Only this constructor sets the adapter. The constructor that takes a connection leaves
        // it null, so code that reads it must handle null.
        Adapter = vocom2V3Adapter;
        // Defaults to false in both constructors, so DoIP entity requests happen only when a
        // caller opts in.
        ShouldRequestDoipEntity = shouldRequestDoipEntity;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso13400BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">
    ///     A reference to the actor that should receive respons.
    /// </param>
    /// <param name="connectionInformation">
    ///     The connection information.
    /// </param>
    /// <param name="connection">
    ///     Reference to the connection to use.
    /// </param>
    /// <param name="nodeIds">
    ///     The node identifiers to request.
    /// </param>
    /// <param name="shouldRequestDoipEntity"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public Iso13400BusListNodesMessage(
        IActorRef replyTo,
        IIso13400ConnectionInformation connectionInformation,
        IConnection connection,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        bool shouldRequestDoipEntity = false)
        : base(replyTo, connection, connectionInformation, ListNodesMode.Resolve, nodeIds)
    {
        // This constructor always passes ListNodesMode.Resolve to the base, so callers cannot
        // choose the mode here, and Adapter stays null.
        ShouldRequestDoipEntity = shouldRequestDoipEntity;
    }

    /// <summary>
    /// Null whenever the message was built with a connection instead of an adapter.
    /// </summary>
    public IAdapter? Adapter { get; }

    /// <summary>
    /// Set by both constructors. Not derived from the connection information.
    /// </summary>
    public bool ShouldRequestDoipEntity { get; }
}
