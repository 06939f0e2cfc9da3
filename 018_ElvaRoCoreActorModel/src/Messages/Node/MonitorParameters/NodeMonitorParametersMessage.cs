/*
 * Request to monitor a list of parameters on a node of type TNode at a fixed interval, until the
 * carried token is cancelled. Every property is a read-only copy of the matching primary
 * constructor parameter, taken once at construction. No argument is checked for null, and the
 * parameter list is stored as given.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Threading;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;

internal class NodeMonitorParametersMessage<TNode>(IActorRef replyTo,
	IConnection connection,
	IConnectionInformation connectionInformation,
	IProductInformation productInformation,
	string partnerId,
	TNode node,
	IReadOnlyList<IParameter> parameters,
	TimeSpan monitoringInterval,
	CancellationToken cancellationToken) : MessageBase where TNode : INode
{
	public IActorRef ReplyTo { get; } = replyTo;
	public IConnection Connection { get; } = connection;
	public IConnectionInformation ConnectionInformation { get; } = connectionInformation;
	public IProductInformation ProductInformation { get; } = productInformation;
	public string PartnerId { get; } = partnerId;
	public TNode Node { get; } = node;
	public IReadOnlyList<IParameter> Parameters { get; } = parameters;
	/// <summary>
	/// Stored as given, with no lower bound. A zero or negative TimeSpan reaches the receiver
	/// unchanged.
	/// </summary>
	public TimeSpan MonitoringInterval { get; } = monitoringInterval;
	public CancellationToken CancellationToken { get; } = cancellationToken;
}
