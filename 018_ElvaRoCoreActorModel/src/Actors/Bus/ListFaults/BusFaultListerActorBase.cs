/*
 * Coordinates one fault-listing request for a bus. It either fans the request out to per-node
 * actors or, for a vehicle-wide request, subscribes to a fault-response stream that derived
 * classes build, filter and fix up. The actor moves between Idle, Busy and ReadingFreezeFrames
 * with Become, and each state registers its own handlers. Progress and faults go to the requester
 * as BusListFaultsProgressMessage, and the final completed or errored message is copied to the
 * parent when the parent is not the requester. Stream callbacks run outside the actor, so they
 * report back by telling the actor FaultProcessingCompleted or VehicleRequestErrored.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;

/// <summary>
/// Derived classes supply the TResponse stream and the filtering and node-id correction of mapped
/// faults; this base handles state, progress and replies.
/// </summary>
internal abstract class BusFaultListerActorBase<TNode, TNodeId, TResponse>
    : ProdComActorBase
    where TResponse : IFaultResponse
    where TNode : INode
    where TNodeId : INodeId
{
    /// <summary>
    /// Node actors sent a NodeListFaultsMessage for the current per-node request. It is cleared at
    /// the start of each per-node request, its count sizes nodeProgress, and it is used to forward
    /// cancellation.
    /// </summary>
    private readonly List<IActorRef> workingActors = [];

    protected BusFaultListerActorBase(
        [DisallowNull] IApciPlusService apciPlusService,
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        this.ApciPlusService = apciPlusService;
        this.MapperService = mapperService;
        this.LogService = logService;
    }

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }
    protected ILogService LogService { get; private set; }

    /// <summary>
    /// Per-node progress with one part per working actor; set only on the per-node path.
    /// </summary>
    private CompositionProgress nodeProgress;
    /// <summary>
    /// Vehicle-request progress: one part for this actor's stream and, when freeze frames are read,
    /// one for the reader child.
    /// </summary>
    private CompositionProgress vehicleProgress;
    /// <summary>
    /// Child created per vehicle request to read freeze frames; set only when
    /// ShouldReadFreezeFrames is true.
    /// </summary>
    private IActorRef freezeFrameReaderActor;

    /// <summary>
    /// Starts in Idle so the first request message is accepted.
    /// </summary>
    protected override void PreStart() => this.Become(() => this.Idle());

    private void Idle()
    {
        // ReceiveAsync keeps later messages queued until this handler's task finishes. That covers
        // building and subscribing to the stream, but not the stream's later callbacks.
        this.ReceiveAsync<BusListFaultsMessageBase<TNode, TNodeId>>(async (BusListFaultsMessageBase<TNode, TNodeId> message) =>
        {
            CancellationTokenSource cancellationTokenSource = new();
            // Switches to Busy before anything is sent, so replies from node actors or the stream
            // reach Busy's handlers. The token source is shared with the stream and cancelled by
            // CancelMessage.
            this.Become(() => this.Busy(message.ReplyTo!, cancellationTokenSource));

            // With no node actors at all, the request fails at once with
            // NodeNotFoundInCacheException and the actor returns to Idle.
            if (message.NodeActors.IsNullOrEmpty())
            {
                this.Become(() => this.Idle());
                ErroredMessage error = new(new NodeNotFoundInCacheException(), ErroredProgress.Instance);
                message.ReplyTo!.Tell(error);
                // The parent gets a copy only when it is not already the requester, so it never
                // receives the same message twice.
                if (!UntypedActor.Context.Parent.Equals(message.ReplyTo))
                {
                    UntypedActor.Context.Parent.Tell(error);
                }
                return;
            }

            // Vehicle requests bypass the node actors. The handler returns after subscribing, and
            // the outcome arrives later as FaultProcessingCompleted or VehicleRequestErrored.
            if (message.IsVehicleListFault)
            {
                await this.RequestFaults(message, cancellationTokenSource);
                return;
            }

            this.workingActors.Clear();
            // Each requested id is matched against the node key's Id, and ids without an actor are
            // skipped. For ids [A, B, C] with actors only for A and C, two messages go out and
            // nodeProgress has two parts. An id listed twice is sent and counted twice.
            foreach (TNodeId nodeId in message.NodeIds)
            {
                if (message.NodeActors.Any(n => n.Key.Id.Equals(nodeId)))
                {
                    KeyValuePair<TNode, IActorRef> nodeActor = message.NodeActors.First(n => n.Key.Id.Equals(nodeId));
                    this.workingActors.Add(nodeActor.Value);
                    // Self is the reply target, so node progress, completion and errors come back
                    // to Busy.
                    NodeListFaultsMessage<TNode> requestFaultsMessage = new(this.Self,
                        message.FaultsFilter,
                        message.ShouldReadExtendedData,
                        message.FaultIdentifiers,
                        message.ShouldReadSnapshot,
                        nodeActor.Key,
                        message.Connection,
                        message.ConnectionInformation,
                        message.ProductInformation);
                    nodeActor.Value.Tell(requestFaultsMessage);
                }
            }

            // If none of the ids matched, the request fails the same way as with an empty actor
            // set.
            if (this.workingActors.IsNullOrEmpty())
            {
                this.Become(() => this.Idle());
                ErroredMessage errored = new(new NodeNotFoundInCacheException(), ErroredProgress.Instance);
                message.ReplyTo!.Tell(errored);
                if (!UntypedActor.Context.Parent.Equals(message.ReplyTo))
                {
                    UntypedActor.Context.Parent.Tell(errored);
                }
                return;
            }

            // Set after all sends. No await precedes it on this path, so node replies are handled
            // only after it exists.
            this.nodeProgress = new(this.workingActors.Count);
        });
    }

    /// <summary>
    /// Handles both request kinds; replyTo and the token source come from the request that opened
    /// this state.
    /// </summary>
    private void Busy(IActorRef replyTo, CancellationTokenSource cancellationTokenSource)
    {
        this.Receive<ErroredMessage>(message =>
        {
            // One node's failure is recorded. Only once the combined progress reports Errored is
            // the error sent and the actor returned to Idle; otherwise it stays Busy for the other
            // nodes.
            this.nodeProgress.MarkAsErrored();
            if (this.nodeProgress.Status is ProgressStatus.Errored)
            {
                ErroredMessage erroredMessage = new(message.Exception, this.nodeProgress);
                replyTo.Tell(erroredMessage);
                if (!UntypedActor.Context.Parent.Equals(replyTo))
                {
                    UntypedActor.Context.Parent.Tell(erroredMessage);
                }
                this.Become(() => this.Idle());
            }
        });

        this.Receive<NodeListFaultsProgressMessage>(message =>
        {
            // Sender identifies which node's part of the progress to update.
            this.nodeProgress.UpdateProgress(this.Sender, message.Progress);
            replyTo.Tell(new BusListFaultsProgressMessage(this.nodeProgress, message.Value));
        });

        this.Receive<NodeListFaultsCompletedMessage>(message =>
        {
            this.nodeProgress.UpdateProgress(this.Sender, message.Progress);
            // Completion is sent only when every node's part is finished; earlier completions just
            // update progress.
            if (this.nodeProgress.Status.IsFinished())
            {
                BusListFaultsCompletedMessage completedMessage = new(this.nodeProgress);
                replyTo.Tell(completedMessage);
                if (!UntypedActor.Context.Parent.Equals(replyTo))
                {
                    UntypedActor.Context.Parent.Tell(completedMessage);
                }
                this.Become(() => this.Idle());
            }
        });

        this.Receive<CancelMessage>(message =>
        {
            // Cancels the stream's token and forwards the cancel to each node actor in
            // workingActors.
            cancellationTokenSource?.Cancel();
            this.workingActors?.ForEach(nodeActor => nodeActor.Tell(message));
        });

        this.Receive<FaultProcessingCompleted>(completed =>
        {
            // Only J1587 faults are passed on for freeze-frame reading; other fault types are left
            // out of this list.
            List<IJ1587Fault> resultFaultList = [.. completed.ResultFaults.OfType<IJ1587Fault>()];
            // With freeze frames requested and at least one J1587 fault, the list goes to the
            // reader child and the actor waits in ReadingFreezeFrames. vehicleProgress is not
            // finished yet because the reader's part is still open.
            if (completed.Message.ShouldReadFreezeFrames && !resultFaultList.IsNullOrEmpty())
            {
                this.freezeFrameReaderActor.Tell(new J1587BusReadFreezeFrameMessage<TNode, TNodeId>(this.Self,
                    completed.Message.Connection,
                    completed.Message.ConnectionInformation,
                    completed.Message.ProductInformation,
                    resultFaultList,
                    completed.Message.NodeActors));

                this.Become(() => this.ReadingFreezeFrames(completed.Message, completed.CancellationTokenSource, resultFaultList));
                return;
            }
            // When freeze frames are not requested, onCompleted has already sent the faults, so
            // only completion is reported here.
            this.vehicleProgress.MarkAsCompleted();
            BusListFaultsCompletedMessage message = new(this.vehicleProgress);
            replyTo.Tell(message, this.Self);
            if (!UntypedActor.Context.Parent.Equals(replyTo))
            {
                UntypedActor.Context.Parent.Tell(message, this.Self);
            }
            this.Become(() => this.Idle());
        });

        // The error was already reported from the stream's onError, so only the state needs
        // resetting.
        this.Receive<VehicleRequestErrored>(_ => this.Become(() => this.Idle()));
    }

    /// <summary>
    /// Posted to Self from the stream callback because Become relies on the actor context, which
    /// exists only while the actor processes a message.
    /// </summary>
    private sealed record VehicleRequestErrored;

    /// <summary>
    /// Carries the request, the merged faults and the token source from onCompleted back into the
    /// actor.
    /// </summary>
    public record FaultProcessingCompleted(
        BusListFaultsMessageBase<TNode, TNodeId> Message,
        List<IFault> ResultFaults,
        CancellationTokenSource CancellationTokenSource);

    private async Task RequestFaults(BusListFaultsMessageBase<TNode, TNodeId> message,
        CancellationTokenSource cancellationTokenSource)
    {
        // Context and Self are read now, while a message is being processed. The stream callbacks
        // run later and use these captured values.
        IActorRef parent = UntypedActor.Context.Parent;
        IActorRef self = this.Self;
        IDisposable? faultRequestDisposable = null;

        try
        {
            this.vehicleProgress = new(1);
            // With freeze frames, progress has two parts, the reader and this actor, both starting
            // at EmptyProgress. The stream finishing alone then leaves the total unfinished.
            if (message.ShouldReadFreezeFrames)
            {
                this.vehicleProgress = new(2);
                this.freezeFrameReaderActor = UntypedActor.Context.CreateActor<J1587BusFreezeFrameReaderActor>();
                this.vehicleProgress.AddProgress(this.freezeFrameReaderActor, EmptyProgress.Instance);
            }
            this.vehicleProgress.AddProgress(this.Self, EmptyProgress.Instance);
            // Initial progress, so the requester sees the parts before any data arrives.
            message.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress), self);

            IObservable<TResponse>? observable = await this.CreateFaultRequestObservable(message, cancellationTokenSource);
            // Faults merged across all responses, keyed by node id and then by fault identifier. A
            // fault seen again for the same node and identifier replaces the earlier one.
            Dictionary<INodeId, Dictionary<IFaultIdentifier, IFault>> resultFaults = [];
            // Progress of the stream alone, folded into vehicleProgress under self.
            SingleProgress singleProgress = new();
            faultRequestDisposable = observable?.Subscribe(onNext: (onNext) =>
            {
                try
                {
                    this.LogService.Info($"Progress: {onNext.Progress}");
                    singleProgress.UpdateProgress(onNext.Progress);
                    this.vehicleProgress.UpdateProgress(self, singleProgress);

                    // Each response maps to fault results, and results without a fault are
                    // dropped. The derived class then filters the list and corrects node ids
                    // before merging, so the keys use the corrected NodeId.
                    IReadOnlyList<IFaultResult> faultResults = this.MapperService.Map<IReadOnlyList<IFaultResult>>(onNext);
                    List<IFault> faultList = [.. faultResults.Where(r => r.Fault is not null).Select(r => r.Fault)];
                    this.ApplyFiltersToResult(message, faultList);
                    this.FixNodeIdInFaults(faultList, message.NodeActors);

                    foreach (IFault fault in faultList)
                    {
                        if (!resultFaults.TryGetValue(fault.NodeId, out Dictionary<IFaultIdentifier, IFault>? nodeFaults))
                        {
                            resultFaults[fault.NodeId] = new()
                            {
                                { fault.Identifier, fault }
                            };
                        }
                        else
                        {
                            nodeFaults[fault.Identifier] = fault;
                        }
                    }

                    // Only the first result's error is forwarded. This progress message carries no
                    // fault, because faults are sent at completion.
                    ExceptionBase? exception = faultResults?.FirstOrDefault()?.Error;

                    FaultResult faultResult = new()
                    {
                        Progress = this.vehicleProgress.Value,
                        Error = exception,
                    };
                    message.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, faultResult), self);
                }
                catch (Exception ex)
                {
                    // A failure while handling one response is sent to the requester as a progress
                    // message. The subscription keeps running because the exception does not leave
                    // onNext.
                    FaultResult result = this.MapperService.Map<FaultResult>(ex);
                    message.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, result), self);
                }
            },
            onError: (onError) =>
            {
                // HandleError reports to the requester and parent using the captured references.
                // Telling Self then lets the actor leave Busy on its own message loop.
                this.LogService.Info($"Errored: {onError.CreateReport()}");
                ProdComActorBase.HandleError(onError, mapperService: this.MapperService, replyTo: message.ReplyTo!, self: self, parent: parent);
                self.Tell(new VehicleRequestErrored());
                // faultRequestDisposable is still null if a callback runs before Subscribe
                // returns, hence the null-conditional.
                faultRequestDisposable?.Dispose();
            },
            onCompleted: () =>
            {
                // Flattens the merged faults into one result per fault, each stamped with the
                // current vehicle progress.
                List<FaultResult> resultFaultList = [.. resultFaults.Values.SelectMany(faultDictionary => faultDictionary.Select(fault => new FaultResult()
                {
                    Fault = fault.Value,
                    Progress = this.vehicleProgress.Value
                }))];

                // Faults are sent one by one here only when freeze frames are not read. Otherwise
                // ReadingFreezeFrames sends the J1587 faults, either as the reader returns them
                // or, on error, the list it was given.
                if (resultFaults.Count != 0 && !message.ShouldReadFreezeFrames)
                {
                    foreach (FaultResult faultResult in resultFaultList)
                    {
                        message.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, faultResult), self);
                    }
                }

                this.LogService.Info($"{this.GetType().Name} Completed.");

                // Closes the stream's part of vehicleProgress; with freeze frames, the reader's
                // part keeps the total open.
                singleProgress.MarkAsCompleted();
                this.vehicleProgress.UpdateProgress(self, singleProgress);
                self.Tell(new FaultProcessingCompleted(message,
                    [.. resultFaultList.Select(fault => fault.Fault)],
                    cancellationTokenSource));
                faultRequestDisposable?.Dispose();
            });
        }
        catch (Exception ex)
        {
            // Failures while setting up or subscribing are reported like stream errors. This still
            // runs within the handler's task, so the actor can switch back to Idle directly.
            this.LogService.Info($"Errored: {ex.CreateReport()}");
            ProdComActorBase.HandleError(ex, mapperService: this.MapperService, replyTo: message.ReplyTo!, self: self, parent: parent);
            this.Become(() => this.Idle());
            faultRequestDisposable?.Dispose();
        }
    }

    /// <summary>
    /// Called with the filtered faults of each response, before they are keyed by NodeId.
    /// </summary>
    protected abstract void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyDictionary<TNode, IActorRef> nodes);

    /// <summary>
    /// Removes unwanted faults from the list in place; runs before FixNodeIdInFaults.
    /// </summary>
    protected abstract void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
        where TMessage : BusListFaultsMessageBase<TNode, TNodeId>;

    /// <summary>
    /// Builds the response stream; a null result means Subscribe is skipped.
    /// </summary>
    protected abstract Task<IObservable<TResponse>?> CreateFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
        where TMessage : BusListFaultsMessageBase<TNode, TNodeId>;

    /// <summary>
    /// Entered after the J1587 faults went to the freeze-frame reader. faultList is kept so the
    /// faults can still be delivered if reading fails.
    /// </summary>
    private void ReadingFreezeFrames(
        BusListFaultsMessageBase<TNode, TNodeId> busListFaultsMessage,
        CancellationTokenSource cancellationTokenSource,
        IReadOnlyList<IJ1587Fault> faultList)
    {
        // Each reader progress message forwards every returned fault as its own progress message.
        // When Value is null, it forwards a fault-less message that carries only the progress.
        this.Receive<J1587BusReadFreezeFrameProgressMessage>(message =>
        {
            this.vehicleProgress.UpdateProgress(this.Sender, message.Progress);
            if (message.Value is not null)
            {
                foreach (IJ1587Fault fault in message.Value)
                {
                    FaultResult result = new()
                    {
                        Fault = fault,
                        Progress = this.vehicleProgress.Value,
                    };
                    busListFaultsMessage.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, result), this.Self);
                }
            }
            else
            {
                FaultResult result = new()
                {
                    Progress = this.vehicleProgress.Value,
                };
                busListFaultsMessage.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, result), this.Self);
            }
        });

        this.Receive<J1587BusReadFreezeFrameCompletedMessage>(message =>
        {
            this.vehicleProgress.UpdateProgress(this.Sender, message.Progress);
            // Finished only when both the stream part and the reader part are done.
            if (this.vehicleProgress.Status.IsFinished())
            {
                this.LogService.Info("Completed.");
                BusListFaultsCompletedMessage completedMessage = new(this.vehicleProgress);
                busListFaultsMessage.ReplyTo!.Tell(completedMessage, this.Self);

                if (!UntypedActor.Context.Parent.Equals(busListFaultsMessage.ReplyTo))
                {
                    UntypedActor.Context.Parent.Tell(completedMessage, this.Self);
                }
                this.Become(() => this.Idle());
            }
        });

        // A reader error does not fail the request. The faults are sent without freeze-frame data
        // and the request is reported as completed.
        this.Receive<ErroredMessage>(message =>
        {
            if (faultList.Any())
            {
                foreach (IJ1587Fault fault in faultList)
                {
                    FaultResult result = new()
                    {
                        Fault = fault,
                        Progress = this.vehicleProgress.Value,
                    };
                    busListFaultsMessage.ReplyTo!.Tell(new BusListFaultsProgressMessage(this.vehicleProgress, result), this.Self);
                }
            }
            // Forces the whole progress to completed, since the reader's part never finished.
            this.vehicleProgress.MarkAsCompleted();
            this.LogService.Error("Errored.");
            BusListFaultsCompletedMessage completedMessage = new(this.vehicleProgress);
            busListFaultsMessage.ReplyTo!.Tell(completedMessage, this.Self);

            if (!UntypedActor.Context.Parent.Equals(busListFaultsMessage.ReplyTo))
            {
                UntypedActor.Context.Parent.Tell(completedMessage, this.Self);
            }
            this.Become(() => this.Idle());
        });

        // Any other message gets InvalidStateMessage while freeze frames are being read.
        this.Receive<IMessage>(message => this.Sender.Tell(new InvalidStateMessage(message,
            nameof(this.ReadingFreezeFrames),
            $"Busy, no other action can be performed now. {message.GetType().Name}")));
    }
}
