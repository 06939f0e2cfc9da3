using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Base class for messages that requests faults.
/// </summary>
/// <typeparam name="TNode">
///     The type of the node.
/// </typeparam>
/// <typeparam name="TNodeId">
///     The type of the node identifier.
/// </typeparam>
internal abstract class BusListFaultsMessageBase<TNode, TNodeId> : MessageBase
    where TNode : INode
    where TNodeId : INodeId
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsMessageBase{TNode, TNodeId}" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive the response.</param>
    /// <param name="productInformation">Related product information data.</param>
    /// <param name="faultsFilter">The faults filter.</param>
    /// <param name="shouldReadExtendedData">If true, reads extended data (DTC history).</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <param name="shouldReadSnapshot">If true, reads snapshot data (freeze frames).</param>
    /// <param name="nodeActors">Optional dictionary of node actors.</param>
    /// <param name="nodeIds">Optional list of node identifiers.</param>
    /// <param name="connection">Optional connection instance.</param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    protected BusListFaultsMessageBase(IActorRef replyTo, IProductInformation productInformation,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData,
        IReadOnlyList<IFaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot,
        IReadOnlyDictionary<TNode, IActorRef>? nodeActors = null, IReadOnlyList<TNodeId>? nodeIds = null,
        IConnection? connection = null)
    {
        // Only this constructor and the one taking nodes plus a connection validate their
        // arguments. The other two accept a null replyTo.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        FaultsFilter = faultsFilter;
        ShouldReadExtendedData = shouldReadExtendedData;
        // Either nodeIds or nodeActors may be null. A null or empty nodeIds makes
        // IsVehicleListFault true.
        NodeIds = nodeIds;
        NodeActors = nodeActors;
        Connection = connection;
        ShouldReadSnapshot = shouldReadSnapshot;
        FaultIdentifiers = faultIdentifiers;
        // ConnectionInformation is never set here, so ShouldReadFreezeFrames is always false for
        // messages built this way.
        ProductInformation = productInformation;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsMessageBase{TNode, TNodeId}" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive the response.</param>
    /// <param name="connection">A reference to the connection instance to use.</param>
    /// <param name="connectionInformation">Related connection information.</param>
    /// <param name="productInformation">Related product information data.</param>
    /// <param name="faultsFilter">The faults filter.</param>
    /// <param name="shouldReadExtendedData">If true, reads extended data (DTC history).</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <param name="shouldReadSnapshot">If true, reads snapshot data (freeze frames).</param>
    /// <param name="nodeIds">Optional list of node identifiers.</param>
    /// <param name="nodeActors">Optional dictionary of node actors.</param>
    protected BusListFaultsMessageBase(IActorRef replyTo, IConnection connection,
        IConnectionInformation connectionInformation, IProductInformation productInformation,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData,
        IReadOnlyList<IFaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot, IReadOnlyList<TNodeId>? nodeIds = null,
        IReadOnlyDictionary<TNode, IActorRef>? nodeActors = null)
    {
        // This overload sets every property, including ConnectionInformation, but does not
        // null-check replyTo.
        ReplyTo = replyTo;
        Connection = connection;
        FaultsFilter = faultsFilter;
        ShouldReadExtendedData = shouldReadExtendedData;
        NodeIds = nodeIds;
        NodeActors = nodeActors;
        FaultIdentifiers = faultIdentifiers;
        ShouldReadSnapshot = shouldReadSnapshot;
        // The J1587 freeze frame decision depends on this value's runtime type.
        ConnectionInformation = connectionInformation;
        ProductInformation = productInformation;
    }
    
    /// <summary>
    /// Use in message handlers, which is in flow of list faults
    /// </summary>
    /// <param name="replyTo"></param>
    /// <param name="nodeIds"></param>
    /// <param name="faultIdentifiers"></param>
    protected BusListFaultsMessageBase(IActorRef replyTo, IReadOnlyList<TNodeId>? nodeIds = null, IReadOnlyList<IFaultIdentifier>? faultIdentifiers = null)
    {
        // Used within the list faults flow. Connection, ConnectionInformation, ProductInformation
        // and NodeActors stay null, FaultsFilter keeps its default value, and both read flags stay
        // false.
        ReplyTo = replyTo;
        NodeIds = nodeIds;
        FaultIdentifiers = faultIdentifiers;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsMessageBase{TNode, TNodeId}" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive the response.</param>
    /// <param name="nodes">The nodes.</param>
    /// <param name="connection">A reference to the connection instance to use.</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    protected BusListFaultsMessageBase(IActorRef replyTo, IReadOnlyDictionary<TNode, IActorRef>? nodes,
        IConnection connection, IReadOnlyList<IFaultIdentifier>? faultIdentifiers = null)
    {
        // replyTo is not checked here, even though the doc comment lists it; only the connection
        // is validated.
        ReplyTo = replyTo;
        NodeActors = nodes;
        // Throws before anything past NodeActors is assigned, so a half-built message is never
        // returned.
        ArgumentNullException.ThrowIfNull(connection);
        Connection = connection;
        // NodeIds is not set here, so IsVehicleListFault is always true for this overload.
        FaultIdentifiers = faultIdentifiers;
    }

    /// <summary>
    ///     Gets the connection instance.
    /// </summary>
    public IConnection Connection { get; }

    /// <summary>
    ///     Gets the connection information.
    /// </summary>
    public IConnectionInformation ConnectionInformation { get; }

    /// <summary>
    ///     Gets the product information.
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    ///     Gets the reply to.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    ///     Gets the node actors.
    /// </summary>
    public IReadOnlyDictionary<TNode, IActorRef>? NodeActors { get; }

    /// <summary>
    ///     Gets the node ids.
    /// </summary>
    public IReadOnlyList<TNodeId>? NodeIds { get; }

    /// <summary>
    ///     Gets a value indicating whether we should read extended data.
    /// </summary>
    public bool ShouldReadExtendedData { get; }

    /// <summary>
    ///     Gets the faults filter.
    /// </summary>
    public FaultStatusFilter FaultsFilter { get; }

    /// <summary>
    ///     Gets the fault identifiers.
    /// </summary>
    public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers { get; }

    /// <summary>
    ///     Gets a value indicating whether we should read snapshot data.
    /// </summary>
    public bool ShouldReadSnapshot { get; }

    /// <summary>
    ///     Gets a value indicating whether this request is for a vehicle list fault.
    /// </summary>
    public bool IsVehicleListFault => NodeIds.IsNullOrEmpty();

    /// <summary>
    ///     Gets a value indicating whether freeze frames should be read for J1587,
    ///     eg. read for each node.
    /// </summary>
    public bool ShouldReadFreezeFrames => ConnectionInformation is IJ1587ConnectionInformation && ShouldReadSnapshot;
}
