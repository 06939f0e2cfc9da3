/*
 * Binds the node-write message to ISO 13400 connection information while keeping IIso15765CanNode
 * as the node type. Both constructors only forward to BusWriteNodeMessageBase, where the null
 * checks happen, and the class adds no members of its own.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal class Iso13400BusWriteNodeMessage
  : BusWriteNodeMessageBase<IIso15765CanNode, IIso13400ConnectionInformation>
{
  public Iso13400BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation)
    : base(replyTo, partnerId, writeNodeInput, productInformation)
  {
  }

  public Iso13400BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation,
    IConnection connection,
    IReadOnlyList<IIso15765CanNode> allNodes,
    IIso13400ConnectionInformation connectionInformation)
    : base(replyTo, partnerId, writeNodeInput, productInformation, connection, allNodes, connectionInformation)
  {
  }
}
