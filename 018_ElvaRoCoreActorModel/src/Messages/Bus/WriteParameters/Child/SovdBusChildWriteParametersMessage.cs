/*
 * Child parameter-write message bound to the SOVD connection types. It only forwards to
 * BusChildWriteParametersMessageBase, so the same null checks apply and the connection must be an
 * ISovdConnection.
 */
using Akka.Actor;

using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;

internal class SovdBusChildWriteParametersMessage : BusChildWriteParametersMessageBase<ISovdConnectionInformation, ISovdConnection>
{
  public SovdBusChildWriteParametersMessage(
    ISovdConnection connection,
    ISovdConnectionInformation connectionInformation,
    IProductInformation productInformation,
    string partnerId,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs,
    IReadOnlyDictionary<INode, IActorRef> nodeActors)
    : base(connection, connectionInformation, productInformation, partnerId, writeParameterInputs, nodeActors)
  {
  }
}
