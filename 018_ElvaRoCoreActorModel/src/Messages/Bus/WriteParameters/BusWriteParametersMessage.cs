/*
 * Parameter-write request over an IConnection from the ApciPlusWrapper domain. It derives from the
 * non-generic BusWriteParametersMessageBase and declares its own Connection, ConnectionInformation
 * and WrappedParameters instead of using the generic variant. The short constructor leaves all
 * three null.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameter = ElvaRo.ApciPlusWrapper.Domain.IParameter;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;

internal class BusWriteParametersMessage : BusWriteParametersMessageBase
{
  public BusWriteParametersMessage(
    IActorRef replyTo,
    string partnerId,
    IProductInformation productInformation,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs = null)
    : base(replyTo, partnerId, productInformation, writeParameterInputs)
  {
  }

  /// <summary>
  /// Only connection is null-checked here; connectionInformation and wrappedParameters may be null.
  /// The base also accepts a null partner id, null write inputs and null node actors.
  /// </summary>
  public BusWriteParametersMessage(
    IActorRef replyTo,
    IConnection connection,
    string partnerId,
    IConnectionInformation connectionInformation,
    IProductInformation productInformation,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs = null,
    IReadOnlyDictionary<INode, IActorRef> nodeActors = null,
    IReadOnlyList<IParameter> wrappedParameters = null)
    : base(replyTo, partnerId, productInformation, writeParameterInputs, nodeActors)
  {
    ArgumentNullException.ThrowIfNull(connection);

    Connection = connection;
    ConnectionInformation = connectionInformation;
    WrappedParameters = wrappedParameters;
  }

  public IConnection Connection { get; }

  public IConnectionInformation ConnectionInformation { get; }

  public IReadOnlyList<IParameter> WrappedParameters { get; }
}
