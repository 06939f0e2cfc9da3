/*
 * Generic base for requests that write a node over the bus. It holds the reply target, partner id,
 * write input and product information. It can also hold the connection, the full node list and
 * typed connection information. The short constructor null-checks the first four values. The long
 * constructor chains to it, so those are checked before connection, allNodes and
 * connectionInformation. Properties are get-only and are set only in the constructors.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal abstract class BusWriteNodeMessageBase<TNode, TConnectionInformation> : MessageBase
    where TNode : INode
    where TConnectionInformation : IConnectionInformation
{
  /// <summary>
  /// With this overload, Connection, AllNodes and ConnectionInformation are left at their default
  /// values.
  /// </summary>
  protected BusWriteNodeMessageBase(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation)
  {
    ArgumentNullException.ThrowIfNull(replyTo);
    // An empty partner id passes; only null throws.
    ArgumentNullException.ThrowIfNull(partnerId);
    ArgumentNullException.ThrowIfNull(writeNodeInput);
    ArgumentNullException.ThrowIfNull(productInformation);

    ReplyTo = replyTo;
    PartnerId = partnerId;
    WriteNodeInput = writeNodeInput;
    ProductInformation = productInformation;
  }

  protected BusWriteNodeMessageBase(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation,
    IConnection connection,
    IReadOnlyList<TNode> allNodes,
    TConnectionInformation connectionInformation)
    : this(replyTo, partnerId, writeNodeInput, productInformation)
  {
    ArgumentNullException.ThrowIfNull(connection);
    ArgumentNullException.ThrowIfNull(allNodes);
    ArgumentNullException.ThrowIfNull(connectionInformation);

    Connection = connection;
    AllNodes = allNodes;
    ConnectionInformation = connectionInformation;
  }

  public IConnection Connection { get; }

  public IActorRef ReplyTo { get; }

  public IWriteNodeInput WriteNodeInput { get; }

  public IProductInformation ProductInformation { get; }

  public string PartnerId { get; }

  public IReadOnlyList<TNode> AllNodes { get; }

  public TConnectionInformation ConnectionInformation { get; }
}
