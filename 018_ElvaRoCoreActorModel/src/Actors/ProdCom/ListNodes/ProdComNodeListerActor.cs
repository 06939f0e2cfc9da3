/*
 * Runs one list-nodes request as a chain of behaviours switched with Become, and returns to Idle
 * when the request ends or fails. Idle starts a fresh metadata downloader and master progress,
 * then asks every adapter actor for its cached nodes. ListingAdapterNodes keeps that cached
 * snapshot and asks the adapters again in the requested mode. ListingNodesAccordingToRequest then
 * does one of four things: reports that no nodes were found, downloads metadata for nodes whose
 * part numbers changed, asks adapters to refresh metadata, or reports the nodes directly. After
 * any metadata refresh, ListingUpdatedNodesWithMetadata lists the nodes from cache once more and
 * finishes through CompleteAction. Internal requests get their results as messages to ReplyTo,
 * while other requests go to the Observer.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices.ComTypes;
using Akka.Actor;
using Akka.Util;
using Newtonsoft.Json.Linq;
using ElvaRo.Core.ActorModel.Actors.ProdCom.DownloadMetadata;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ListNodes;

/// <summary>
/// Base type fixed to IListNodesResult, which is the type the Observer receives for external
/// requests.
/// </summary>
internal class ProdComNodeListerActor : ProdComExecutorActorBase<IListNodesResult>
{
    /// <summary>
    /// Per-request state: Idle overwrites these fields on every ProdComListNodesMessage, and the
    /// later behaviours read them instead of the message.
    /// </summary>
    private IActorRef metadataDownloaderActor;
    private readonly ILogService logService;
    /// <summary>
    /// Created without a size. Later phases add the downloader's progress and this actor's own
    /// phase progress to it, so it reports on the whole request.
    /// </summary>
    private CompositionProgress masterCompositionProgress;

    private InternetConnectivityType internetConnectivity;
    private IProductInformation? productInformation;
    /// <summary>
    /// Chooses the reply channel everywhere: true sends actor messages to ReplyTo, false calls the
    /// Observer. It also turns off metadata download.
    /// </summary>
    private bool isInternal;

    public ProdComNodeListerActor(ILogService logService)
    {
        this.logService = logService;
    }

    /// <summary>
    /// The actor starts in Idle, so the first message it can handle is a ProdComListNodesMessage.
    /// </summary>
    protected override void PreStart() => Become(Idle);

    private void Idle()
    {
        Receive<ProdComListNodesMessage>(message =>
        {
            // The downloader and the master progress are made per request: the last request's
            // downloader was stopped when that request ended, or is stopped here.
            this.metadataDownloaderActor?.Tell(PoisonPill.Instance);
            this.metadataDownloaderActor = Context.CreateActor<ProdComMetadataDownloaderActor>();
            this.masterCompositionProgress = new CompositionProgress(null);
            internetConnectivity = message.InternetConnectivity;
            productInformation = message.ProductInformation;
            isInternal = message.IsInternalCommand;

            // Become replaces Idle's handlers, so a second ProdComListNodesMessage that arrives
            // during this run is not handled until the actor is back in Idle.
            Become(() => this.ListingAdapterNodes(message));
            foreach (var adapterActor in message.AdapterActors)
            {
                // The first pass always uses ForceCache, whatever the requested mode. This
                // captures what the adapters already hold, so part numbers can be compared after
                // the real listing.
                adapterActor.Tell(new AdapterListNodesMessage(Self, message.NodeIds, ListNodesMode.ForceCache));
            }

            logService.Info($"List Nodes Mode: {message.Mode}");
            if (isInternal)
            {
                // Sends an empty progress at once, so the requester sees that the run has started
                // before any adapter answers.
                var progressMessage = new ProdComListNodesProgressMessage(EmptyProgress.Instance);
                message.ReplyTo.Tell(progressMessage);
            }
            else
            {
                var result = new ListNodesResult
                {
                    Progress = EmptyProgress.Instance.Value
                };
                message.Observer?.OnNext(result);
            }
        });
    }

    private void ListingAdapterNodes(ProdComListNodesMessage prodComListNodesMessage)
    {
        // Sized by the adapter count, so one entry is tracked per adapter through Context.Sender.
        var compositionProgress = new CompositionProgress(prodComListNodesMessage.AdapterActors.Count);
        var cachedNodes = new List<INode>();

        Receive<AdapterListNodesProgressMessage>(message =>
        {
            if (message.Value?.Node is not null)
            {
                // Nodes are only collected here and not reported. They serve later as the cached
                // baseline.
                cachedNodes.Add(message.Value.Node);
            }

            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
        });
        
        Receive<AdapterListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            // Once the per-adapter progress is finished, the snapshot is complete. The actor then
            // asks for the real listing using the requester's Mode.
            if (compositionProgress.Status.IsFinished())
            {
                Become(() => ListingNodesAccordingToRequest(prodComListNodesMessage, cachedNodes));

                // ToEmptyIfNull turns a null NodeIds into an empty list before it is sent to the
                // adapters.
                IReadOnlyList<INodeId> finalNodes = prodComListNodesMessage.NodeIds.ToEmptyIfNull().ToList();
                this.ListNodes(prodComListNodesMessage, finalNodes, prodComListNodesMessage.Mode);
            }
        });

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Errors that do not turn the composed status into Errored are only recorded, and the
            // run goes on.
            if (compositionProgress.Status != ProgressStatus.Errored)
            {
                return;
            }

            // In this phase the error goes to the Observer only, even for internal requests, and
            // then to the parent.
            prodComListNodesMessage.Observer?.OnError(message.Exception);
            Context.Parent.Tell(message);
            this.Become(this.Idle);
        });
    }

    private void ListingNodesAccordingToRequest(
        ProdComListNodesMessage prodcomListNodesMessage,
        IReadOnlyList<INode> cachedNodes)
    {
        // A new progress for this phase, separate from the caching pass.
        var compositionProgress = new CompositionProgress(prodcomListNodesMessage.AdapterActors.Count);

        if (ShouldDownloadMetadata())
        {
            // The downloader's entry is registered only when a download will happen. This keeps
            // master progress from waiting on a downloader that is never used.
            this.masterCompositionProgress.AddProgress(this.metadataDownloaderActor, EmptyProgress.Instance);
        }

        this.masterCompositionProgress.AddProgress(Context.Self, compositionProgress);
        var finalNodes = new List<INode>();
        var replyTo = prodcomListNodesMessage.ReplyTo;
        var observer = prodcomListNodesMessage.Observer;

        Receive<AdapterListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            if (message.Value?.Node is not null)
            {
                finalNodes.Add(message.Value.Node);
            }

            if (isInternal)
            {
                // Each adapter update is passed on with the master progress, not this phase's
                // progress, so the requester sees overall completion.
                var progressMessage = new ProdComListNodesProgressMessage(this.masterCompositionProgress);
                replyTo.Tell(progressMessage);
            }
            else
            {
                var result = new ListNodesResult
                {
                    Progress = this.masterCompositionProgress.Value
                };
                observer?.OnNext(result);
            }
        });

        Receive<AdapterListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (!compositionProgress.Status.IsFinished())
            {
                return;
            }

            // An empty result becomes a NoNodesWereFoundException. It goes to the requester and
            // the parent, and the actor returns to Idle.
            if (finalNodes.IsNullOrEmpty())
            {
                var exception = new NoNodesWereFoundException();
                var erroredMessage = new ErroredMessage(exception, this.masterCompositionProgress);
                if (isInternal)
                {
                    replyTo.Tell(erroredMessage);
                }
                else
                {
                    observer?.OnError(exception);
                }

                Context.Parent.Tell(erroredMessage);
                this.Become(this.Idle);
            }
            else if (ShouldDownloadMetadata())
            {
                Become(() => DownloadingMetadata(prodcomListNodesMessage, observer, replyTo, finalNodes));

                // Maps each cached node id to its part numbers. A duplicate Id among the cached
                // nodes makes ToDictionary throw.
                var cachedNodesDict = cachedNodes.ToDictionary(
                    node => node.Id,
                    node => node.AllPartNumbers());

                // A node needs metadata when it was not in the cached snapshot, or when its part
                // numbers differ in content or order. For example, cached [A,B] against current
                // [B,A] counts as changed.
                var nodesWithoutMetadata = new List<INode>(finalNodes.Count);
                foreach (var node in finalNodes)
                {
                    if (!cachedNodesDict.TryGetValue(node.Id, out var cachedPartNumbers))
                    {
                        nodesWithoutMetadata.Add(node);
                        continue;
                    }

                    var currentPartNumbers = node.AllPartNumbers();
                    if (!cachedPartNumbers.SequenceEqual(currentPartNumbers))
                    {
                        nodesWithoutMetadata.Add(node);
                        continue;
                    }
                }

                // Sent even when every node matched its cached part numbers, in which case the
                // list is empty.
                this.metadataDownloaderActor.Tell(new ProdComDownloadMetadataMessage(this.productInformation,
                    nodesWithoutMetadata, this.internetConnectivity));
            }
            else if (this.productInformation is not null)
            {
                // Metadata can be refreshed without a download, for example for internal requests
                // or when there is no chassis id. The update is sent to the adapters before the
                // relist. Akka keeps the order of messages from one sender to one receiver, so
                // each adapter handles the update first.
                this.UpdateMetadatas(prodcomListNodesMessage);
                this.Become(() => this.ListingUpdatedNodesWithMetadata(prodcomListNodesMessage));
                this.ListNodes(prodcomListNodesMessage,
                    finalNodes.Select(node => node.Id).ToImmutableList(),
                    ListNodesMode.ForceCache);
            }
            else
            {
                // With no product information there is nothing to refresh, so the nodes collected
                // in this phase are reported directly.
                this.ReportNode(finalNodes, replyTo, observer);
                this.CompleteAction(replyTo, observer);
            }
        });

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status != ProgressStatus.Errored)
            {
                return;
            }

            if (isInternal)
            {
                replyTo.Tell(message);
            }
            else
            {
                observer?.OnError(message.Exception);
            }

            Context.Parent.Tell(message);
            this.Become(this.Idle);
        });
    }

    private bool ShouldDownloadMetadata()
    {
        // A download happens only for non-internal requests whose product information has a
        // non-empty chassis id.
        return !this.isInternal
               && !ChassisIdentifier.IsNullOrEmpty(this.productInformation?.ChassisId);
    }

    private void DownloadingMetadata(
        ProdComListNodesMessage requesterMessage,
        IObserver<IListNodesResult>? observer,
        IActorRef replyTo,
        IReadOnlyList<INode> finalNodes)
    {
        Receive<ProdComDownloadMetadataProgressMessage>(message =>
        {
            // Progress is recorded under the downloader as Sender, which matches the entry added
            // before the listing phase.
            this.masterCompositionProgress.UpdateProgress(Sender, message.Progress);

            if (this.isInternal)
            {
                replyTo.Tell(new ProdComListNodesProgressMessage(this.masterCompositionProgress));
            }
            else
            {
                var result = new ListNodesResult()
                {
                    Progress = this.masterCompositionProgress.Value
                };
                observer?.OnNext(result);
            }
        });

        Receive<ProdComDownloadMetadataCompletedMessage>(
            message =>
            {
                // Once the download is complete, the adapters apply the metadata. Only the ids of
                // the nodes found in this run are then listed again from cache.
                this.UpdateMetadatas(requesterMessage);
                Become(() => this.ListingUpdatedNodesWithMetadata(requesterMessage));
                this.ListNodes(requesterMessage, finalNodes.Select(node => node.Id).ToImmutableList(),
                    ListNodesMode.ForceCache);

                if (this.isInternal)
                {
                    var progress = new ProdComListNodesProgressMessage(this.masterCompositionProgress);
                    replyTo.Tell(progress);
                }
                else
                {
                    var result = new ListNodesResult()
                    {
                        Progress = this.masterCompositionProgress.Value
                    };
                    observer?.OnNext(result);
                }

                // The downloader has no further role in this request once its work is done.
                this.metadataDownloaderActor.Tell(PoisonPill.Instance);
            });

        // From here on, errors are judged against the master progress, which covers both the
        // downloader and this actor.
        RegisterErroredMessage(observer, replyTo);
    }

    private void ListingUpdatedNodesWithMetadata(ProdComListNodesMessage requesterMessage)
    {
        var replyTo = requesterMessage.ReplyTo;
        var observer = requesterMessage.Observer;
        // A third per-adapter progress, used only to know when the relist is done. Its updates are
        // not sent to the requester.
        var compositionProgress = new CompositionProgress(requesterMessage.AdapterActors.Count);
        var finalNodes = new List<INode>();

        Receive<AdapterListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            if (message.Value?.Node is not null)
            {
                finalNodes.Add(message.Value.Node);
            }
        });
        
        Receive<AdapterListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            if (compositionProgress.Status.IsFinished())
            {
                // Nodes are reported only after every adapter has finished, then completion
                // follows.
                ReportNode(finalNodes, replyTo, observer);
                this.CompleteAction(replyTo, observer);
            }
        });

        RegisterErroredMessage(observer, replyTo);
    }

    private void RegisterErroredMessage(
        IObserver<IListNodesResult>? observer,
        IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            // An error is recorded under its Sender. Only when the overall status becomes Errored
            // are the requester and parent told, the downloader stopped, and Idle restored.
            this.masterCompositionProgress.UpdateProgress(Sender, message.Progress);
            if (this.masterCompositionProgress.Status != ProgressStatus.Errored)
            {
                return;
            }

            if (this.isInternal)
            {
                replyTo.Tell(message);
            }
            else
            {
                observer?.OnError(message.Exception);
            }

            this.metadataDownloaderActor.Tell(PoisonPill.Instance);
            Context.Parent.Tell(message);

            this.Become(this.Idle);
        });
    }

    private void ReportNode(
        List<INode> finalNodes,
        IActorRef replyTo,
        IObserver<IListNodesResult>? observer)
    {
        // Each node is reported separately, carrying the master progress value at the moment it is
        // sent.
        finalNodes.ForEach(node =>
        {
            var result = new ListNodesResult
            {
                Node = node,
                Progress = this.masterCompositionProgress.Value
            };

            if (this.isInternal)
            {
                var progressMessage = new ProdComListNodesProgressMessage(
                    this.masterCompositionProgress,
                    result);
                replyTo.Tell(progressMessage);
            }
            else
            {
                observer?.OnNext(result);
            }
        });
    }

    private void ListNodes(
        ProdComListNodesMessage prodcomListNodesMessage,
        IReadOnlyList<INodeId> finalNodes,
        ListNodesMode mode)
    {
        foreach (var adapterActor in prodcomListNodesMessage.AdapterActors)
        {
            // Self is the reply address, so adapter answers reach whichever behaviour is current
            // when they arrive.
            var request = new AdapterListNodesMessage(Self, finalNodes, mode);
            adapterActor.Tell(request);
        }
    }

    private void UpdateMetadatas(ProdComListNodesMessage prodcomListNodesMessage)
    {
        foreach (var adapterActor in prodcomListNodesMessage.AdapterActors)
        {
            // Every adapter receives the productInformation stored from the request.
            var request = new AdapterUpdateNodesWithMetadataInformationMessage(this.productInformation);
            adapterActor.Tell(request);
        }
    }

    private void CompleteAction(
        IActorRef replyTo,
        IObserver<IListNodesResult>? observer)
    {
        // The master progress is marked completed before the completion message is built, so the
        // message carries the finished state.
        masterCompositionProgress.MarkAsCompleted();

        var progressMessage = new ProdComListNodesCompletedMessage(
            this.masterCompositionProgress);
        if (this.isInternal)
        {
            replyTo.Tell(progressMessage);
        }
        else
        {
            var result = new ListNodesResult
            {
                Progress = this.masterCompositionProgress.Value
            };
            observer?.OnNext(result);
            observer?.OnCompleted();
        }

        this.metadataDownloaderActor.Tell(PoisonPill.Instance);

        // The parent is told separately unless it is already the replyTo. In the internal case the
        // replyTo has received this message above, so the parent would otherwise get it twice.
        if (replyTo is null || !replyTo.Equals(Context.Parent))
        {
            Context.Parent.Tell(progressMessage);
        }

        // Returning to Idle lets the actor accept the next ProdComListNodesMessage.
        this.Become(this.Idle);
    }
}
