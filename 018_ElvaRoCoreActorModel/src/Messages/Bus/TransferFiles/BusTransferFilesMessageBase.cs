/*
 * Generic base for requests that transfer a list of files to a path on a node over the bus. The
 * INode constraint ties the node type to its id and connection-information types, so a subclass
 * cannot mix them. The short constructor fills only the reply target, node id, path and file list.
 * The long constructor chains to it first, so those four are checked before the connection, node
 * and connection information. Every property is get-only, so a message cannot change once it is
 * built.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

using System;
using System.Collections.Generic;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;

internal abstract class BusTransferFilesMessageBase<TNodeId, TNode, TConnectionInformation> : MessageBase
    where TNodeId : INodeId
    where TNode : INode<TNodeId, TConnectionInformation>
    where TConnectionInformation : IConnectionInformation
{
  /// <summary>
  /// With this overload, Connection, Node and ConnectionInformation stay at their default values,
  /// which is null for reference types.
  /// </summary>
  protected BusTransferFilesMessageBase(
    IActorRef replyTo,
    TNodeId nodeId,
    string path,
    IReadOnlyList<IFileInformation> fileInformationList)
  {
    ArgumentNullException.ThrowIfNull(replyTo);
    ArgumentNullException.ThrowIfNull(nodeId);
    // Only null is rejected; an empty path or an empty file list passes.
    ArgumentNullException.ThrowIfNull(path);
    ArgumentNullException.ThrowIfNull(fileInformationList);

    ReplyTo = replyTo;
    NodeId = nodeId;
    Path = path;
    FileInformationList = fileInformationList;
  }

  protected BusTransferFilesMessageBase(
        IActorRef replyTo,
        IConnection connection,
        TNodeId nodeId,
        string path,
        IReadOnlyList<IFileInformation> fileInformationList,
        TNode node,
        TConnectionInformation connectionInformation)
    : this(replyTo, nodeId, path, fileInformationList)
  {
    ArgumentNullException.ThrowIfNull(connection);
    ArgumentNullException.ThrowIfNull(node);
    ArgumentNullException.ThrowIfNull(connectionInformation);

    Connection = connection;
    Node = node;
    ConnectionInformation = connectionInformation;
  }

  public IActorRef ReplyTo { get; }

  public IConnection Connection { get; }

  public string Path { get; }

  public TNodeId NodeId { get; }

  public IReadOnlyList<IFileInformation> FileInformationList { get; }

  public TNode Node { get; }

  public TConnectionInformation ConnectionInformation { get; }
}
