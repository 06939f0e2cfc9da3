/*
 * Holds two bases for parameter-write requests. The non-generic class holds the reply target,
 * partner id, product information, optional write inputs and an optional map from node to actor.
 * The generic class adds a typed connection, restricted to IDisposable, and typed connection
 * information. BusWriteParametersMessage derives from the non-generic class, and
 * SovdBusWriteParametersMessage from the generic one.
 */
using Akka.Actor;

using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;

internal abstract class BusWriteParametersMessageBase : MessageBase
{
  /// <summary>
  /// Only replyTo and productInformation are checked; partnerId, writeParameterInputs and
  /// nodeActors may be null.
  /// </summary>
  protected BusWriteParametersMessageBase(
    IActorRef replyTo,
    string partnerId,
    IProductInformation productInformation,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs = null,
    IReadOnlyDictionary<INode, IActorRef> nodeActors = null)
  {
    ArgumentNullException.ThrowIfNull(replyTo);
    ArgumentNullException.ThrowIfNull(productInformation);

    ReplyTo = replyTo;
    PartnerId = partnerId;
    ProductInformation = productInformation;
    WriteParameterInputs = writeParameterInputs;
    NodeActors = nodeActors;
  }

  public IActorRef ReplyTo { get; }

  public IProductInformation ProductInformation { get; }

  public string PartnerId { get; }

  public IReadOnlyList<IWriteParameterInput> WriteParameterInputs { get; }

  public IReadOnlyDictionary<INode, IActorRef> NodeActors { get; }
}

internal abstract class BusWriteParametersMessageBase<TConnectionInformation, TConnection> : BusWriteParametersMessageBase
    where TConnectionInformation : IConnectionInformation
    where TConnection : IDisposable
{
  /// <summary>
  /// This overload never passes nodeActors, so NodeActors stays null, and Connection and
  /// ConnectionInformation keep their default values.
  /// </summary>
  protected BusWriteParametersMessageBase(
    IActorRef replyTo,
    string partnerId,
    IProductInformation productInformation,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs = null)
    : base(replyTo, partnerId, productInformation, writeParameterInputs)
  {
  }

  protected BusWriteParametersMessageBase(
    IActorRef replyTo,
    TConnection connection,
    string partnerId,
    TConnectionInformation connectionInformation,
    IProductInformation productInformation,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs = null,
    IReadOnlyDictionary<INode, IActorRef> nodeActors = null)
    : base(replyTo, partnerId, productInformation, writeParameterInputs, nodeActors)
  {
    // connectionInformation is not checked and may be null.
    ArgumentNullException.ThrowIfNull(connection);

    Connection = connection;
    ConnectionInformation = connectionInformation;
  }

  public TConnection Connection { get; }

  public TConnectionInformation ConnectionInformation { get; }
}
