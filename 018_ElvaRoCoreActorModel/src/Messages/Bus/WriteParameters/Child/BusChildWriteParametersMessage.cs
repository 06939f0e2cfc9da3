/*
 * Child parameter-write message bound to IConnection and IConnectionInformation. Its constructor
 * forwards everything to BusChildWriteParametersMessageBase, which null-checks every argument
 * except connectionInformation.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;

internal class BusChildWriteParametersMessage : BusChildWriteParametersMessageBase<IConnectionInformation, IConnection>
{
  public BusChildWriteParametersMessage(
    IConnection connection,
    IConnectionInformation connectionInformation,
    IProductInformation productInformation,
    string partnerId,
    IReadOnlyList<IWriteParameterInput> writeParameterInputs,
    IReadOnlyDictionary<INode, IActorRef> nodeActors)
    : base(connection, connectionInformation, productInformation, partnerId, writeParameterInputs, nodeActors)
  {
  }
}
