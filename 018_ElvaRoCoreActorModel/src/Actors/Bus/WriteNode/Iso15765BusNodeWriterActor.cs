/*
 * Runs one node write over an ISO 15765 CAN bus as an actor that moves through three behaviors:
 * idle, writing and refreshing node data. When a write request arrives, it asks its parent to
 * pause connection monitoring and tries to download metadata for the node. It then starts a writer
 * child and a lister child, merges their progress into one CompositionProgress and forwards that
 * to the requester. When the write finishes or fails, the writer is stopped and the lister
 * re-reads the written node. After that, monitoring is resumed, the parent's cache is updated, and
 * either a completed result or an error is sent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteNode;

/// <summary>
/// Per-request state is not kept in fields; it lives in the closures passed to Become, so each
/// behavior sees the request, child actors and progress of the write in flight.
/// </summary>
internal class Iso15765BusNodeWriterActor : ProdComActorBase
{
    private readonly ILogService logService;
    private readonly IMetadataServiceFactory metadataServiceFactory;

    public Iso15765BusNodeWriterActor(ILogService logService, IMetadataServiceFactory metadataServiceFactory)
    {
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(metadataServiceFactory);

        this.logService = logService;
        this.metadataServiceFactory = metadataServiceFactory;
    }

    /// <summary>
    /// Switching here means the very first message is already handled by the Idle handlers.
    /// </summary>
    protected override void PreStart() =>
        Become(Idle);

    private void Idle()
    {
        // Because the handler is asynchronous, later messages wait in the mailbox until the
        // metadata download and child setup have finished.
        ReceiveAsync<Iso15765BusWriteNodeMessage>(message => WritingNode(message));
        // The catch-all is registered after the write handler, so a write request matches the
        // specific handler first and anything else is answered with an InvalidStateMessage.
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message,
            nameof(Idle),
            $"{nameof(Iso15765BusNodeWriterActor)} only accepts {nameof(Iso15765BusWriteNodeMessage)}. {message.GetType().Name}")));
    }

    private async Task WritingNode(Iso15765BusWriteNodeMessage message)
    {
        // Monitoring stays paused until RefreshingNodeData resumes it, on both the success path
        // and the error path.
        Parent.Tell(new BusPauseMonitorConnectionMessage(Self));
        // The cast throws if the package holds a node that does not implement IIso15765CanNode.
        var node = (IIso15765CanNode)message.WriteNodeInput.NodeProgrammingPackage.Node;
        // Metadata failures are only logged, so the write goes ahead even without metadata.
        await GetMetadataForRequestedNode(node, message.ProductInformation, message.ConnectionInformation);
        var compositionProgress = new CompositionProgress();
        var nodeWriterChildActor = Context.CreateActor<Iso15765BusNodeWriterChildActor>();
        var nodeListerActor = Context.CreateActor<Actors.Bus.ListNodes.Iso15765BusNodeListerActor>();
        // Both children are registered up front with empty progress, so the merged value covers
        // the write phase and the refresh phase from the start.
        compositionProgress.AddProgress(nodeWriterChildActor, EmptyProgress.Instance);
        compositionProgress.AddProgress(nodeListerActor, EmptyProgress.Instance);
        // The behavior switches before the child is told to start, so every reply it sends is
        // handled by the writing handlers.
        Become(() => WritingNode(message, nodeWriterChildActor, nodeListerActor, compositionProgress, node.NodeName));

        // The request is copied with Self as the reply address, so child progress returns here
        // rather than going straight to the original requester.
        nodeWriterChildActor.Tell(new Iso15765BusWriteNodeMessage(Self, message.PartnerId, message.WriteNodeInput, message.ProductInformation,
            message.Connection, message.AllNodes, message.ConnectionInformation,
            message.LastIcValidReadout, message.LastICGfxValidReadout));
    }


    private async Task GetMetadataForRequestedNode(INode node, IProductInformation productInformation, IIso15765ConnectionInformation connectionInformation)
    {
        // Without a chassis id nothing is downloaded, and the write still continues.
        if (ChassisIdentifier.IsNullOrEmpty(productInformation?.ChassisId))
        {
            logService.Warn("ChassisId is NULL, nothing will be loaded.");
            return;
        }
        var nodeList = new List<INode> { node };
        try
        {
            var metadataService = metadataServiceFactory.CreateMetadataService(connectionInformation.InternetConnectivity)
                ?? throw new NullReferenceException("Metadata Service NOT created");
            await metadataService.DownloadMetadata(productInformation, nodeList);
        }
        catch (Exception e)
        {
            logService.Error(e.CreateReport());
        }
    }

    private void WritingNode(Iso15765BusWriteNodeMessage requesterMessage, IActorRef nodeWriterChildActor, IActorRef listNodesActor, CompositionProgress compositionProgress, INodeName nodeName)
    {
        var replyTo = requesterMessage.ReplyTo;

        Receive<BusWriteNodeProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // The requester always receives the merged progress, not the child's raw value.
            replyTo.Tell(new BusWriteNodeProgressMessage(compositionProgress, message.WriteNodeResult));
        });
        Receive<BusWriteNodeCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new BusWriteNodeProgressMessage(compositionProgress, new Iso15765WriteNodeResult() { Progress = compositionProgress.Value }));
            FinalizeWriteNodeStep(requesterMessage, nodeWriterChildActor, listNodesActor, compositionProgress, nodeName, null);

        });
        // A write error does not end the flow at once; it is carried into the refresh step and
        // reported only after the node list has been re-read.
        Receive<ErroredMessage>(message => FinalizeWriteNodeStep(requesterMessage, nodeWriterChildActor, listNodesActor, compositionProgress, nodeName, message));
    }

    private void FinalizeWriteNodeStep(Iso15765BusWriteNodeMessage requesterMessage, IActorRef nodeWriterChildActor, IActorRef listNodesActor, CompositionProgress compositionProgress, INodeName nodeName, ErroredMessage message)
    {
        // Only the writer child is stopped here; the lister is still needed for the refresh.
        nodeWriterChildActor.Tell(PoisonPill.Instance);

        // The behavior switches before the list request is sent, so the lister's replies reach the
        // refresh handlers.
        Become(() => RefreshingNodeData(compositionProgress, requesterMessage.ReplyTo, listNodesActor, nodeName, message));
        
        // OnlyExistingCacheNodes combined with a single-name list limits the refresh to the node
        // that was just written.
        var listNodesMessage = new Iso15765BusListNodesMessage(Self, requesterMessage.Connection,
                                                                    requesterMessage.ConnectionInformation, ListNodesMode.OnlyExistingCacheNodes,
                                                                    requesterMessage.AllNodes.ToImmutableList(), [nodeName],
                                                                    requesterMessage.LastIcValidReadout,
                                                                    requesterMessage.LastICGfxValidReadout);

        listNodesActor.Tell(listNodesMessage);
    }

    private void RefreshingNodeData(CompositionProgress compositionProgress, IActorRef replyTo, IActorRef listNodesActor, IIso15765NodeId nodeId, ErroredMessage writeErroredMessage = null)
    {
        // This flag belongs to one refresh; the cache-add handler sets it, and the completion
        // handler reads it to decide whether the node must be dropped from the cache.
        var isNodeRefreshed = false;
        Receive<BusListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new BusWriteNodeProgressMessage(compositionProgress, new Iso15765WriteNodeResult() { Progress = compositionProgress.Value }));
        });
        Receive<BusAddNodeToCacheMessage<IIso15765CanNode>>(message =>
        {
            Parent.Tell(message); /*Need to inform ConnectionManager*/

            // The node counts as refreshed if the reported node matches the requested id either by
            // name or by physical address.
            if (nodeId.Equals(message?.Node?.NodeName)) isNodeRefreshed = true;
            if (message?.Node?.PhysicalAddress is ushort physicalAddress)
            {
                var physicalAddressNodeId = new PhysicalAddressNodeId { PhysicalAddress = message.Node.PhysicalAddress };
                if (nodeId.Equals(physicalAddressNodeId)) isNodeRefreshed = true;
            }


        });
        Receive<BusListNodesCompletedMessage>(message =>
        {
            Parent.Tell(new BusResumeMonitorConnectionMessage(Self));
            listNodesActor.Tell(PoisonPill.Instance);

            // If the lister never reported the written node, the parent is told to remove it from
            // its cache.
            if (!isNodeRefreshed)
            {
                var removeNodeMessage = new BusRemoveNodeFromCacheMessage<IIso15765NodeId>(nodeId); /*Need to inform ConnectionManager*/
                Parent.Tell(removeNodeMessage);
            }

            // A write error wins over a successful refresh, so the requester still receives the
            // error.
            if (writeErroredMessage is not null)
            {
                compositionProgress.MarkAsErrored();
                HandleError(compositionProgress, writeErroredMessage.Exception, replyTo, Self, Parent);
            }
            else
            {
                compositionProgress.MarkAsCompleted();
                var completedMessage = new BusWriteNodeCompletedMessage(compositionProgress);
                replyTo.Tell(completedMessage);
                // This check stops the parent from getting the completed message twice when it is
                // also the requester.
                if (!Parent.Equals(replyTo)) Parent.Tell(completedMessage);
            }
        });
        // When the refresh itself fails, monitoring is resumed and the lister is stopped, but no
        // cache removal is sent. The original write error is reported if there was one; otherwise
        // the refresh error is reported.
        Receive<ErroredMessage>(message =>
        {
            Parent.Tell(new BusResumeMonitorConnectionMessage(Self));
            listNodesActor.Tell(PoisonPill.Instance);
            compositionProgress.MarkAsErrored();
            if (writeErroredMessage is not null)
                HandleError(compositionProgress, writeErroredMessage.Exception, replyTo, Self, Parent);
            else
                HandleError(compositionProgress, message.Exception, replyTo, Self, Parent);
        });
        Receive<BusPauseMonitorConnectionMessage>(message =>
        {
        });
        Receive<BusResumeMonitorConnectionMessage>(message =>
        {
        });
    }
}
