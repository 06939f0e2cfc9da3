/*
 * Request message asking an adapter to transfer files to a node. It names the target node, a path
 * string and the file descriptions to send, plus the reply target and optional bus actors keyed by
 * connection information. All values are fixed once constructed.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles
{
    internal class AdapterTransferFilesMessage : MessageBase
    {
        /// <summary>
        /// busActors is optional and defaults to null, so callers without bus actors can omit it.
        /// </summary>
        public AdapterTransferFilesMessage(Akka.Actor.IActorRef replyTo, INodeId nodeId, string path, IReadOnlyList<IFileInformation> fileInformationList, IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
        {
            // The four required arguments are checked in parameter order, so the first null among
            // them names the exception. The path is checked for null only, not for content, and
            // the file list may be empty.
            ArgumentNullException.ThrowIfNull(replyTo);
            ArgumentNullException.ThrowIfNull(nodeId);
            ArgumentNullException.ThrowIfNull(path);
            ArgumentNullException.ThrowIfNull(fileInformationList);

            ReplyTo = replyTo;
            NodeId = nodeId;
            Path = path;
            FileInformationList = fileInformationList;
            BusActors = busActors;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public INodeId NodeId { get; }
        public string Path { get; }
        public IReadOnlyList<IFileInformation> FileInformationList { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
    }
}
