/*
 * Lists the nodes on an ISO 15765 bus, and can also check them for DoIP, through child actors,
 * reporting combined progress to the requester. A list request in the idle state starts a session
 * pump; the pump's completion or error starts the ISO 15765 child lister. That lister's progress
 * messages feed a list of newly seen CAN nodes. In DoIP mode an ISO 13400 lister then flags each
 * CAN node whose physical address it also reports, and only after that are the nodes reported.
 * Every child registers in one shared CompositionProgress, and each state change uses Become, so
 * the handlers shown depend on the current phase.
 */
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using Akka.DependencyInjection;
using Akka.Util.Internal;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.ActorModel.Actors.Bus.SessionPump;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using NodeName = ElvaRo.Core.ValueObjects.NodeAggregate.NodeName;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

/// <summary>
/// Bus node lister for ISO15765 bus nodes
/// </summary>
internal class Iso15765BusNodeListerActor : ProdComActorBase
{
    /// <summary>
    /// Created on each list request. In every later state it receives the child list request,
    /// Cancel handling and PoisonPill.
    /// </summary>
    private IActorRef iso15765ChildNodeListerActor;
    private IActorRef sessionPumpActor;
    /// <summary>
    /// Merged progress of all child actors, keyed by actor reference. Each child is registered with
    /// empty progress when created, and later updated from that sender's messages.
    /// </summary>
    private readonly CompositionProgress compositionProgress = new(null);
    private readonly ILogService logService;
    /// <summary>
    /// Stays null unless the request asked for DoIP listing, which is why most uses go through the
    /// null-conditional operator.
    /// </summary>
    private IActorRef iso13400NodeListerActor;

    public Iso15765BusNodeListerActor([DisallowNull] ILogService logService)
    {
        // Throws ArgumentNullException for a null log service, so the Debug and Warn calls later
        // can assume one exists.
        ArgumentNullException.ThrowIfNull(logService);
        this.logService = logService;
    }
    protected override void PreStart()
    {
        // Installs the idle handlers as the initial behaviour, so only a list request is accepted
        // before work starts.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<Iso15765BusListNodesMessage>(OnListNodesRequested);
    }

    /// <summary>
    /// Starts listing the nodes on the bus.
    /// </summary>
    /// <param name="message">The message.</param>
    private void OnListNodesRequested(Iso15765BusListNodesMessage message)
    {
        // Both children are registered before any progress is sent, so the first progress report
        // already includes them.
        iso15765ChildNodeListerActor = Context.CreateActor<Iso15765BusNodeListerChildActor>();
        sessionPumpActor = Context.CreateActor<Iso15765BusSessionPumpExecutorActor>();
        compositionProgress.AddProgress(iso15765ChildNodeListerActor, EmptyProgress.Instance);
        compositionProgress.AddProgress(sessionPumpActor, EmptyProgress.Instance);

        logService.Debug("Should list nodes on DoIP: " + message.ShouldListNodesOnDoip);
        logService.Debug("Connection information: " + message.ConnectionInformation);
        logService.Debug("NodeIds to list: " + (message.NodeIds != null ? string.Join(", ", message.NodeIds) : "null"));
        logService.Debug("Mode: " + message.Mode);
        logService.Debug("All cached nodes: " + (message.AllCachedNodes != null ? string.Join(", ", message.AllCachedNodes) : "null"));
        logService.Debug("Last IC valid readout: " + message.LastICValidReadout?.MainHardware?.SerialNumber);
        logService.Debug("Last IC Gfx valid readout: " + message.LastICGfxValidReadout?.MainHardware?.SerialNumber);

        if (message.ShouldListNodesOnDoip)
        {
            // Asks the parent to pause connection monitoring while DoIP listing runs. The matching
            // resume message is sent from ListingDoipNodes on error or when all progress is
            // finished.
            Context.Parent.Tell(new BusPauseMonitorConnectionMessage(Self));

            iso13400NodeListerActor = Context.CreateActor<Iso13400BusNodeListerActor>();
            compositionProgress.AddProgress(iso13400NodeListerActor, EmptyProgress.Instance);
        }
        message.ReplyTo.Tell(new BusListNodesProgressMessage(compositionProgress));
        Become(() => PumpingSession(message));

        // The session pump is started last, after the state has switched, so its progress and
        // completion messages reach the PumpingSession handlers.
        var executeSessionPumpMessage = new BusExecuteSessionPumpMessage(Self, TimeSpan.FromMilliseconds(10), message.Connection);
        sessionPumpActor.Tell(executeSessionPumpMessage);
    }

    /// <summary>
    /// Handles the session pump phase. Both pump completion and pump error move on to node listing;
    /// an error counts as completed progress for the pump.
    /// </summary>
    private void PumpingSession(Iso15765BusListNodesMessage listNodesMessage)
    {
        var replyTo = listNodesMessage.ReplyTo; // Who to respond when all work is done
        // Worked out once per request, so the child lister gets the same reduced node ID list
        // whichever way the pump phase ends.
        var nodeIdsToUse = GetPreferableNodeIds(listNodesMessage.NodeIds, listNodesMessage.AllCachedNodes);
        // The child request names this actor as reply target, so the child's progress and
        // completion come back here rather than to the original requester.
        var childListNodesMessage = new Iso15765BusListNodesMessage(Self, listNodesMessage.Connection,
            listNodesMessage.ConnectionInformation, listNodesMessage.Mode,
            listNodesMessage.AllCachedNodes, nodeIdsToUse);

        Receive<BusExecuteSessionPumpProgressMessage>(
            message =>
            {
                compositionProgress.UpdateProgress(Context.Sender, message.Progress);
                replyTo.Tell(new BusListNodesProgressMessage(compositionProgress));
            });
        // Cancel is forwarded to the pump, and the listers are stopped with PoisonPill. The state
        // stays the same, so a later pump message can still trigger listing.
        Receive<CancelMessage>(
            message =>
            {
                sessionPumpActor.Tell(message);
                iso15765ChildNodeListerActor.Tell(PoisonPill.Instance);
                iso13400NodeListerActor?.Tell(PoisonPill.Instance);
            });
        Receive<ErroredMessage>(
            message => ListNodes(listNodesMessage, CompletedProgress.Instance, childListNodesMessage));
        Receive<BusExecuteSessionPumpCompletedMessage>(message =>
            ListNodes(listNodesMessage, message.Progress, childListNodesMessage));
    }

    /// <summary>
    /// Waits until the doip node is received or the session pump has completed.
    /// </summary>
    /// <param name="replyTo">The node lister actor.</param>
    /// <param name="canNodeList">The node list.</param>
    private void ListingDoipNodes(IActorRef replyTo, IList<IIso15765CanNode> canNodeList)
    {
        // Last phase in DoIP mode: marks CAN nodes found through DoIP, and reports the full
        // readout once the ISO 13400 lister errors or all registered progress is finished.
        Receive<BusListNodesProgressMessage>(
            message =>
            {
                compositionProgress.UpdateProgress(Context.Sender, message.Progress);

                // Progress without a CAN node is only passed on. A progress message carrying a
                // node updates a list entry but sends no progress reply.
                if (message.Value?.Node is not Iso15765CanNode receivedDoipNode)
                {
                    SendProgressMessageWithoutResult(replyTo);
                    return;
                }

                // Matches by physical address. For example, a DoIP report for address A marks the
                // CAN node read earlier at address A, and a DoIP node with no CAN match is
                // ignored.
                var canNode = canNodeList.ToEmptyIfNull()
                    .FirstOrDefault(
                        canNode => canNode != null && canNode.PhysicalAddress.Equals(receivedDoipNode.PhysicalAddress), null) as Iso15765CanNode;
                if (canNode != null)
                {
                    canNode.IsDoipPresent = true;
                }
            });

        // An ISO 13400 error does not fail the listing: monitoring resumes and the CAN nodes are
        // reported as they are, some perhaps without the DoIP flag.
        Receive<ErroredMessage>(
            message =>
            {
                iso13400NodeListerActor.Tell(PoisonPill.Instance);
                Context.Parent.Tell(new BusResumeMonitorConnectionMessage(Self));
                ReportNodeReadout(replyTo, canNodeList);
            });
        Receive<BusListNodesCompletedMessage>(
            message =>
            {
                compositionProgress.UpdateProgress(Context.Sender, message.Progress);
                // The finished child is stopped right away, whether or not the other children are
                // still running.
                Sender.Tell(PoisonPill.Instance);

                // Reporting waits until the combined status is finished, so one child's completion
                // doesn't end the listing early.
                if (!compositionProgress.Status.IsFinished())
                {
                    return;
                }

                Context.Parent.Tell(new BusResumeMonitorConnectionMessage(Self));
                ReportNodeReadout(replyTo, canNodeList);
            });
    }

    /// <summary>
    /// Sends each CAN node to the parent's cache and to the requester with a progress result, then
    /// sends the completion.
    /// </summary>
    private void ReportNodeReadout(IActorRef replyTo, IList<IIso15765CanNode> canNodeList)
    {
        // Entries that are not the concrete Iso15765CanNode type are skipped, because ReportNode
        // needs that type.
        canNodeList.ForEach(
            node =>
            {
                if (node is Iso15765CanNode iso15765CanNode)
                {
                    ReportNode(compositionProgress, replyTo, iso15765CanNode);
                }
            });

        logService.Debug("nodes read: " + GetNodeNameListStringfied(canNodeList));
        ReportCompleted(replyTo);
    }

    /// <summary>
    /// Builds a log string of node names sorted by family, type and position. Null entries and
    /// entries without a name are left out, and a null list gives an empty string.
    /// </summary>
    private static string GetNodeNameListStringfied(IList<IIso15765CanNode> canNodeList)
    {
        return string.Join(", ",
            canNodeList.ToEmptyIfNull()
                .Where(x => x?.NodeName != null)
                .OrderBy(x => x.NodeName.Family)
                .ThenBy(x => x.NodeName.Type)
                .ThenBy(x => x.NodeName.Position)
                .Select(x => x.NodeName.ToString()));
    }

    /// <summary>
    /// Each reported node is first sent to the parent for caching and then to the requester as a
    /// progress result.
    /// </summary>
    private static void ReportNode(CompositionProgress compositionProgress, IActorRef replyTo, Iso15765CanNode validNode)
    {
        var busAddNodeMessage = new BusAddNodeToCacheMessage<IIso15765CanNode>(validNode);
        Context.Parent.Tell(busAddNodeMessage);
        SendProgressMessageWithResult(compositionProgress, replyTo, validNode);
    }

    private static void SendProgressMessageWithResult(CompositionProgress compositionProgress, IActorRef replyTo, IIso15765CanNode node)
    {
        // The result carries the overall progress value at the time of sending, next to the node.
        var result = new ListNodesResult { Node = node, Progress = compositionProgress.Value };
        var responseMessage = new BusListNodesProgressMessage(compositionProgress, result);
        replyTo.Tell(responseMessage);
    }

    private void SendProgressMessageWithoutResult(IActorRef replyTo)
    {
        var responseMessage = new BusListNodesProgressMessage(compositionProgress);
        replyTo.Tell(responseMessage);
    }

    /// <summary>
    /// Moves from the pump phase to listing: records the pump's final progress, tells the
    /// requester, stops the pump, then sends the prepared request to the child lister.
    /// </summary>
    private void ListNodes(Iso15765BusListNodesMessage requesterMessage, IProgress progress, Iso15765BusListNodesMessage childListNodesMessage)
    {
        compositionProgress.UpdateProgress(Context.Sender, progress);
        requesterMessage.ReplyTo.Tell(new BusListNodesProgressMessage(compositionProgress));
        sessionPumpActor.Tell(PoisonPill.Instance);
        // The new state gets the original requester, not this actor, as the target for all later
        // progress and completion.
        Become(() => ListingNodes(requesterMessage.ReplyTo, childListNodesMessage));
        iso15765ChildNodeListerActor.Tell(childListNodesMessage);
    }

    /// <summary>
    /// Waits until all nodes are received from the ISO-15765 bus.
    /// </summary>
    /// <param name="replyTo">The node lister actor.</param>
    /// <param name="childListNodeMessage">The request to list nodes on the ISO15765 bus.</param>
    private void ListingNodes(IActorRef replyTo, Iso15765BusListNodesMessage childListNodeMessage)
    {
        // A new list for each listing pass. It is shared with the handlers below and, in DoIP
        // mode, passed on to ListingDoipNodes.
        var canNodeList = new List<IIso15765CanNode>();
        Receive<CancelMessage>(
            message =>
            {
                iso13400NodeListerActor?.Tell(message);
                iso15765ChildNodeListerActor.Tell(PoisonPill.Instance);
            });
        // Both listers are stopped on any child error. ApciNoDsrException is treated as a normal
        // completion rather than an error.
        Receive<ErroredMessage>(
            message =>
            {
                iso15765ChildNodeListerActor.Tell(PoisonPill.Instance);
                iso13400NodeListerActor?.Tell(PoisonPill.Instance);
                if (message.Exception is ApciNoDsrException)
                {
                    compositionProgress.MarkAsCompleted();
                    var completedMessage = new BusListNodesCompletedMessage(compositionProgress);
                    replyTo.Tell(completedMessage);
                    // The parent also receives the message unless it is itself the requester, so
                    // it never gets the same message twice.
                    if (!Context.Parent.Equals(replyTo))
                    {
                        Context.Parent.Tell(completedMessage);
                    }
                }
                else
                {
                    compositionProgress.MarkAsErrored();
                    var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
                    replyTo.Tell(erroredMessage);
                    if (!Context.Parent.Equals(replyTo))
                    {
                        Context.Parent.Tell(erroredMessage);

                    }
                }
            });
        Receive<BusListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Null when the message has no CAN node or the node is already in the list, so a
            // repeated report adds nothing.
            var node = GetNodeIfNew(message, canNodeList);

            // In DoIP mode nodes are only collected here and reported later, after DoIP presence
            // has been set on them; otherwise each new node is reported at once.
            if (childListNodeMessage.ShouldListNodesOnDoip)
            {
                if (node != null)
                {
                    canNodeList.Add(node);
                }
                SendProgressMessageWithoutResult(replyTo);
            }
            else if (node != null)
            {
                canNodeList.Add(node);
                ReportNode(compositionProgress, replyTo, node);
            }
            else
            {
                SendProgressMessageWithoutResult(replyTo);
            }
        });
        Receive<BusListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            SendProgressMessageWithoutResult(replyTo);
            // In DoIP mode completion of the CAN listing is not passed on yet; the ISO 13400
            // lister is started and the state changes to wait for it.
            if (childListNodeMessage.ShouldListNodesOnDoip)
            {
                Become(() => ListingDoipNodes(replyTo, canNodeList));
                logService.Debug("Is IP Address null: " + string.IsNullOrWhiteSpace(childListNodeMessage.ConnectionInformation?.Iso13400ConnectionInformation?.IpAddress));

                // Determine whether we should send out a request for a DoIP entity
                var shouldRequestDoipEntity = string.IsNullOrWhiteSpace(childListNodeMessage.ConnectionInformation?.Iso13400ConnectionInformation?.IpAddress)
                                              || canNodeList.Any(
                                                  nodeJustRead =>
                                                      nodeJustRead.IsIC && IsNodeReadDifferentFromLastValidReadout(
                                                          nodeJustRead, childListNodeMessage.LastICValidReadout))
                                              || canNodeList.Any(
                                                  nodeJustRead =>
                                                      nodeJustRead.IsICGfx &&
                                                      IsNodeReadDifferentFromLastValidReadout(nodeJustRead,
                                                          childListNodeMessage.LastICGfxValidReadout));
                logService.Debug("Should request DoIP entity: " + shouldRequestDoipEntity);

                // The ISO 13400 request also names this actor as reply target, so its messages
                // reach the ListingDoipNodes handlers.
                iso13400NodeListerActor.Tell(
                    new Iso13400BusListNodesMessage(
                        Self,
                        childListNodeMessage.Connection.Adapter,
                        childListNodeMessage.ConnectionInformation.Iso13400ConnectionInformation,
                        childListNodeMessage.NodeIds?.ToList(),
                        shouldRequestDoipEntity));
            }
            else
            {
                // Without DoIP the listing ends here. Nodes were already reported one by one, so
                // only the completion is sent.
                compositionProgress.MarkAsCompleted();
                var completedMessage = new BusListNodesCompletedMessage(compositionProgress);
                replyTo.Tell(completedMessage);
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(completedMessage);
                }
            }
        });
    }

    /// <summary>
    /// Returns the message's node only if it is an Iso15765CanNode not yet in the list; the
    /// Contains check relies on the node type's equality.
    /// </summary>
    private static Iso15765CanNode GetNodeIfNew(BusListNodesProgressMessage message, List<IIso15765CanNode> canNodeList)
    {
        switch (message.Value?.Node)
        {
            case Iso15765CanNode node:
                {
                    // Does the node not exist in the node list? Then it is the first time we have read it from the bus.
                    if (!canNodeList.Contains(node))
                    {
                        // For example, nodes A and then A again give A the first time and null the
                        // second time.
                        return node;
                    }

                    break;
                }
        }

        return null;
    }

    /// <summary>
    /// Marks the combined progress as completed before sending it, so receivers see a finished
    /// status.
    /// </summary>
    private void ReportCompleted(IActorRef replyTo)
    {
        compositionProgress.MarkAsCompleted();
        var completedMessage = new BusListNodesCompletedMessage(compositionProgress);
        replyTo.Tell(completedMessage);
        if (!Context.Parent.Equals(replyTo))
        {
            Context.Parent.Tell(completedMessage);
        }
    }

    /// <summary>
    /// Decides whether a freshly read node's hardware serial number counts as changed from a stored
    /// readout.
    /// </summary>
    private bool IsNodeReadDifferentFromLastValidReadout(IIso15765CanNode nodeJustRead,
        IIso15765CanNode lastICValidReadout)
    {
        logService.Debug("Node Just Read is IC: " + nodeJustRead.IsIC);
        logService.Debug("Node Just Read is ICGfx: " + nodeJustRead.IsICGfx);
        logService.Debug("Node Just Read Serial Number: " + nodeJustRead.MainHardware?.SerialNumber);

        // With no main hardware, the node counts as changed only when the stored serial is
        // non-blank. Otherwise the serials are compared exactly: "X" against "X" is unchanged, and
        // "X" against a missing stored readout is changed.
        return nodeJustRead.MainHardware == null
            ? !string.IsNullOrWhiteSpace(lastICValidReadout?.MainHardware?.SerialNumber)
            : !nodeJustRead.MainHardware.SerialNumber.Equals(lastICValidReadout?.MainHardware?.SerialNumber);
    }

    /// <summary>
    /// Narrows the requested node IDs using the cache, so that the child lister gets either
    /// physical addresses or node names.
    /// </summary>
    private IReadOnlyList<IIso15765NodeId> GetPreferableNodeIds(IReadOnlyList<IIso15765NodeId> nodeIds,
        IImmutableList<IIso15765CanNode> allCachedNodes)
    {
        // When no explicit node IDs are requested there is nothing to filter: list everything
        if (nodeIds.IsNullOrEmpty())
        {
            // A null or empty request is returned unchanged, so the child lister gets no filter.
            return nodeIds;
        }

        // Resolve each requested node ID against the list of already cached nodes.
        var resolutions = nodeIds
            .Select(nodeId => (NodeId: nodeId,
                CachedNode: allCachedNodes.ToEmptyIfNull().FirstOrDefault(n => n.CompareNodeId(nodeId))))
            .ToList();

        // Every requested node is either cached or already a physical address: request each cached node
        // by its physical address and keep the other requests as they are.
        if (resolutions.All(resolution => resolution.CachedNode is not null || resolution.NodeId is IPhysicalAddressNodeId))
        {
            // For example, a cached name at address A plus an uncached request for address B gives
            // physical addresses A and B.
            return resolutions.Select(resolution => resolution.CachedNode is null
                    ? resolution.NodeId
                    : new PhysicalAddressNodeId { PhysicalAddress = resolution.CachedNode.PhysicalAddress })
                .ToList();
        }

        // Otherwise request each node by its node name, taken from its cached entry or from the requested
        // node ID itself. Requests without a usable node name are left out.
        var preferableNodeIds = new List<IIso15765NodeId>(resolutions.Count);
        // In this branch at least one request is neither cached nor a physical address, so node
        // names are used for all entries.
        foreach (var (requestedNodeId, cachedNode) in resolutions)
        {
            // A request with no name from either source is dropped, so the result can be shorter
            // than the request or even empty.
            if (ResolveNodeNameOrDefault(requestedNodeId, cachedNode) is { } nodeName)
            {
                preferableNodeIds.Add(nodeName);
            }
            else
            {
                logService.Warn($"Excluding requested node id '{requestedNodeId}' from the NodeNameFilter: it has no cached entry and no valid, non-empty NodeName of its own.");
            }
        }

        return preferableNodeIds;
    }

    private static INodeName ResolveNodeNameOrDefault(
        IIso15765NodeId requestedNodeId,
        IIso15765CanNode cachedNode)
    {
        // A usable cached name wins over the name in the request.
        if (!NodeName.IsNullOrEmpty(cachedNode?.NodeName))
        {
            return cachedNode.NodeName;
        }

        // The request's own name is used only if the ID itself implements INodeName and is not
        // empty; a plain physical address with no cache entry yields null.
        return requestedNodeId is INodeName { } requestedNodeName && !NodeName.IsEmpty(requestedNodeName)
            ? requestedNodeName
            : null;
    }
}
