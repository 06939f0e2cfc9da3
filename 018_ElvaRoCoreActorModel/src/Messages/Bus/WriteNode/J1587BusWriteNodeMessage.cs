/*
 * Node-write message for J1587 nodes and J1587 connection information; it forwards to
 * BusWriteNodeMessageBase.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal class J1587BusWriteNodeMessage
  : BusWriteNodeMessageBase<IJ1587Node, IJ1587ConnectionInformation>
{
  public J1587BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation)
    : base(replyTo, partnerId, writeNodeInput, productInformation)
  {
  }

  /// <summary>
  /// This constructor takes allNodes before connection, the reverse of the base constructor's
  /// order, and swaps them back when it chains to the base.
  /// </summary>
  public J1587BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation,
    IReadOnlyList<IJ1587Node> allNodes,
    IConnection connection,
    IJ1587ConnectionInformation connectionInformation)
    : base(replyTo, partnerId, writeNodeInput, productInformation, connection, allNodes, connectionInformation)
  {
  }
}
