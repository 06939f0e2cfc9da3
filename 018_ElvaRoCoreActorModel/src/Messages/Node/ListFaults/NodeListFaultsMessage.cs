/*
 * Request to list the faults of a node of type TNode. It carries the status filter, an optional
 * set of fault identifiers, and flags for extended data and snapshots, together with the
 * connection and product context. Freeze frames are requested only through the derived
 * ShouldReadFreezeFrames flag. The public constructor null-checks replyTo only. The protected
 * constructors fill just a subset of the properties for derived messages.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class NodeListFaultsMessage<TNode> : MessageBase where TNode : INode
{
	public IConnection? Connection { get; }
	public IActorRef ReplyTo { get; }
	public TNode? Node { get; }
	public bool ShouldReadExtendedData { get; }
	public FaultStatusFilter FaultsFilter { get; }
	public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers { get; }
	public bool ShouldReadSnapshot { get; }
	public IConnectionInformation? ConnectionInformation { get; }
	public IProductInformation ProductInformation { get; }
	/// <summary>
	/// Both conditions must hold. Example: a J1587 node with ShouldReadSnapshot true gives true;
	/// any other node type, or a null Node, gives false even when a snapshot is requested.
	/// </summary>
	public bool ShouldReadFreezeFrames => Node is IJ1587Node && ShouldReadSnapshot;

	public NodeListFaultsMessage(IActorRef replyTo,
		FaultStatusFilter faultsFilter,
		bool shouldReadExtendedData,
		IReadOnlyList<IFaultIdentifier>? faultIdentifiers,
		bool shouldReadSnapshot,
		TNode? node,
		IConnection? connection,
		IConnectionInformation? connectionInformation,
		IProductInformation productInformation)
	{
		ArgumentNullException.ThrowIfNull(replyTo);
		ReplyTo = replyTo;

		FaultsFilter = faultsFilter;
		ShouldReadExtendedData = shouldReadExtendedData;
		Node = node;
		Connection = connection;
		ShouldReadSnapshot = shouldReadSnapshot;
		FaultIdentifiers = faultIdentifiers;
		ConnectionInformation = connectionInformation;
		ProductInformation = productInformation;
	}

	/// <summary>
	/// Sets only ReplyTo, without a null check. Node and the other references keep their defaults,
	/// and ProductInformation stays null.
	/// </summary>
	protected NodeListFaultsMessage(IActorRef replyTo)
	{
		ReplyTo = replyTo;
	}

	/// <summary>
	/// Sets ReplyTo and Connection only, and throws on a null connection. The nodes list is not
	/// stored.
	/// </summary>
	protected NodeListFaultsMessage(IActorRef replyTo, IReadOnlyList<TNode> nodes, IConnection? connection)
	{
		ReplyTo = replyTo;

		ArgumentNullException.ThrowIfNull(connection);
		Connection = connection;
	}
}
