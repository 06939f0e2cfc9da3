/*
 * Request to list parameters described by an IListParameterInput. The short constructor builds it
 * without a connection. The long one chains to the short one and then adds the connection, node,
 * parameter property and DTC-control flag. Because of this chaining, both constructors throw on a
 * null replyTo or productInformation. Only the long one also requires a connection.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListParameters;

internal class NodeListParametersMessage : MessageBase
{
	public IActorRef ReplyTo { get; }
	public IConnection? Connection { get; }
	public IConnectionInformation? ConnectionInformation { get; }
	public IProductInformation ProductInformation { get; }
	public string? PartnerId { get; }
	public IListParameterInput ListParameterInput { get; }
	public INode? Node { get; }
	/// <summary>
	/// Defaults to TranslatedTexts. The long constructor only overrides this when a non-null
	/// property is passed, so a null argument keeps the default.
	/// </summary>
	public ParameterProperty? ParameterProperty { get; } = ValueObjects.ParameterAggregate.ParameterProperty.TranslatedTexts;
	public bool DisableDtcControl { get; }

	/// <summary>
	/// Leaves Connection, ConnectionInformation and Node null and DisableDtcControl false, and
	/// keeps ParameterProperty at its default.
	/// </summary>
	public NodeListParametersMessage(IActorRef replyTo, string partnerId, IProductInformation productInformation, IListParameterInput listParameterInput)
	{
		ArgumentNullException.ThrowIfNull(replyTo);
		ArgumentNullException.ThrowIfNull(productInformation);

		ReplyTo = replyTo;
		PartnerId = partnerId;
		ProductInformation = productInformation;
		ListParameterInput = listParameterInput;
	}

	/// <summary>
	/// The chained constructor runs first. A null replyTo therefore throws before the connection is
	/// checked.
	/// </summary>
	public NodeListParametersMessage(IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IListParameterInput listParameterInput, INode? node = null, ParameterProperty? parameterProperty = null, bool disableDtcControl = false)
		: this(replyTo, partnerId, productInformation, listParameterInput)
	{
		ArgumentNullException.ThrowIfNull(connection);

		Connection = connection;
		ConnectionInformation = connectionInformation;
		Node = node;
		DisableDtcControl = disableDtcControl;
		if (parameterProperty is not null)
		{
			ParameterProperty = parameterProperty;
		}
	}
}
