/*
 * Node-write message for ISO 15765 CAN. It adds two extra node references, LastIcValidReadout and
 * LastICGfxValidReadout, to what BusWriteNodeMessageBase holds.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal class Iso15765BusWriteNodeMessage
  : BusWriteNodeMessageBase<IIso15765CanNode, IIso15765CanConnectionInformation>
{
  public Iso15765BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation)
    : base(replyTo, partnerId, writeNodeInput, productInformation)
  {
  }

  /// <summary>
  /// The two readout nodes are not null-checked, and the four-argument constructor never sets them,
  /// so receivers must allow null for both.
  /// </summary>
  public Iso15765BusWriteNodeMessage(
    IActorRef replyTo,
    string partnerId,
    IWriteNodeInput writeNodeInput,
    IProductInformation productInformation,
    IConnection connection,
    IReadOnlyList<IIso15765CanNode> allNodes,
    IIso15765CanConnectionInformation connectionInformation,
    IIso15765CanNode LastIcValidReadout,
    IIso15765CanNode LastICGfxValidReadout)
    : base(replyTo, partnerId, writeNodeInput, productInformation, connection, allNodes, connectionInformation)
  {
    // The this. prefix is needed because the parameters share the property names; without it each
    // parameter would be assigned to itself.
    this.LastIcValidReadout = LastIcValidReadout;
    this.LastICGfxValidReadout = LastICGfxValidReadout;
  }

  public IIso15765CanNode LastIcValidReadout { get; }

  public IIso15765CanNode LastICGfxValidReadout { get; }
}
