/*
 * Request to read freeze frames for a given list of J1587 faults on one node. It also carries the
 * connection, the connection and product information, and the actor that receives the replies.
 * ReplyTo is the only argument checked for null. The fault list and all other references are
 * stored exactly as passed.
 */
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class J1587NodeReadFreezeFrameMessage<IJ1587Node> : MessageBase
{
	public IConnection Connection { get; }
	public IActorRef ReplyTo { get; }
	public IJ1587Node Node { get; }
	public IConnectionInformation ConnectionInformation { get; }
	public IProductInformation ProductInformation { get; }
	/// <summary>
	/// The faults whose freeze frames are wanted; it may be null or empty, because the constructor
	/// does not check it.
	/// </summary>
	public IReadOnlyList<IJ1587Fault> FaultList { get; }

	public J1587NodeReadFreezeFrameMessage(IActorRef replyTo, IJ1587Node node, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, IReadOnlyList<IJ1587Fault> faultList)
	{
		ArgumentNullException.ThrowIfNull(replyTo);
		ReplyTo = replyTo;
		Node = node;
		Connection = connection;
		ConnectionInformation = connectionInformation;
		ProductInformation = productInformation;
		FaultList = faultList;
	}
}
