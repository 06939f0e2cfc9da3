/*
 * Fixes the file-transfer message to ISO 15765 CAN nodes by binding the node id, node and
 * connection-information types. Both constructors only forward to BusTransferFilesMessageBase,
 * which does all the null checks. The four-argument form leaves connection, node and connection
 * information unset.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;

internal class Iso15765BusTransferFilesMessage : BusTransferFilesMessageBase<IIso15765NodeId, IIso15765CanNode, IIso15765CanConnectionInformation>
{
  public Iso15765BusTransferFilesMessage(
    IActorRef replyTo,
    IIso15765NodeId nodeId,
    string path,
    IReadOnlyList<IFileInformation> fileInformationList)
    : base(replyTo, nodeId, path, fileInformationList)
  {
  }

  public Iso15765BusTransferFilesMessage(
    IActorRef replyTo,
    IConnection connection,
    IIso15765NodeId nodeId,
    string path,
    IReadOnlyList<IFileInformation> fileInformationList,
    IIso15765CanNode node,
    IIso15765CanConnectionInformation connectionInformation)
    : base(replyTo, connection, nodeId, path, fileInformationList, node, connectionInformation)
  {
  }
}
