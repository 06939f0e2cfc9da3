/*
 * Parameter-write request bound to the SOVD connection types through the generic
 * BusWriteParametersMessageBase. Connection is required. connectionInformation,
 * writeParameterInputs and nodeActors may be null, and partnerId is not checked either.
 */
using Akka.Actor;

using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;

internal class SovdBusWriteParametersMessage : BusWriteParametersMessageBase<ISovdConnectionInformation, ISovdConnection>
{
  public SovdBusWriteParametersMessage(
      IActorRef replyTo,
      ISovdConnection connection,
      string partnerId,
      ISovdConnectionInformation connectionInformation,
      IProductInformation productInformation,
      IReadOnlyList<IWriteParameterInput> writeParameterInputs = null,
      IReadOnlyDictionary<INode, IActorRef> nodeActors = null)
      : base(replyTo, connection, partnerId, connectionInformation, productInformation, writeParameterInputs, nodeActors)
  {
  }
}
