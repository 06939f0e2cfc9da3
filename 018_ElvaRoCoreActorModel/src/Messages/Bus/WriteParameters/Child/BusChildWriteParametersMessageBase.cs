/*
 * Holds two bases for child parameter-write messages. The non-generic class adds nothing to
 * MessageBase and gives every child message one common type without the connection types. The
 * generic class holds the connection, connection information, product information, partner id,
 * write inputs and node-to-actor map. Unlike the bus parameter messages, it has no reply target,
 * and the write inputs and node map are required.
 */
using Akka.Actor;

using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;

internal abstract class BusChildWriteParametersMessageBase : MessageBase
{
  protected BusChildWriteParametersMessageBase()
  {
  }
}

internal abstract class BusChildWriteParametersMessageBase<TConnectionInformation, TConnection> : BusChildWriteParametersMessageBase
    where TConnectionInformation : IConnectionInformation
    where TConnection : IDisposable
{
  /// <summary>
  /// Every argument except connectionInformation throws ArgumentNullException on null, checked in
  /// parameter order. Empty lists or maps pass.
  /// </summary>
  protected BusChildWriteParametersMessageBase(
    TConnection connection,
    TConnectionInformation connectionInformation,
    IProductInformation productInformation,
    string partnerId,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs,
    IReadOnlyDictionary<INode, IActorRef> nodeActors)
  {
    ArgumentNullException.ThrowIfNull(connection);
    ArgumentNullException.ThrowIfNull(productInformation);
    ArgumentNullException.ThrowIfNull(partnerId);

    ArgumentNullException.ThrowIfNull(writeParameterInputs);
    ArgumentNullException.ThrowIfNull(nodeActors);

    Connection = connection;
    ConnectionInformation = connectionInformation;
    ProductInformation = productInformation;
    PartnerId = partnerId;
    WriteParameterInputs = writeParameterInputs;
    NodeActors = nodeActors;
  }

  public TConnection Connection { get; }

  public TConnectionInformation ConnectionInformation { get; }

  public IProductInformation ProductInformation { get; }

  public string PartnerId { get; }

  public IReadOnlyList<IWriteParameterInput> WriteParameterInputs { get; }

  public IReadOnlyDictionary<INode, IActorRef> NodeActors { get; }
}
