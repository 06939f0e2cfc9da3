/*
 * Lists the nodes on a bus by subscribing to an observable that a subclass builds, and relays each
 * batch to the requester as progress messages and to the parent as cache-add messages. The actor
 * starts in Idle, where it accepts a list request. Once the observable exists it switches to Busy,
 * where only cancellation is acted on and other messages are rejected. Subclasses supply the
 * observable and enrich each node. They also decide whether an extended session is entered before
 * listing and left again on completion, error or failure.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using Akka.Event;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Commands.Node;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

internal abstract class BusCanNodeListerActorBase<TNode, TNodeId, TResponse, TConnectionInformation, TConnection> : BusNodeListerActorBase<TNode, TNodeId, TConnectionInformation>
    where TNode : INode
    where TNodeId : INodeId
    where TResponse : INodeResponse
    where TConnectionInformation : IConnectionInformation
    where TConnection : IConnection
{
    /// <summary>
    /// A single progress object exists for the actor's lifetime. It is updated in onNext, marked
    /// completed in onCompleted, and carried by every progress and completion message.
    /// </summary>
    private readonly SingleProgress progress = new();
    
    private readonly ITea2PlusExtendedSessionService tea2PlusExtendedSessionService;

    protected IApciPlusService ApciPlusService { get; private set; } = null!;

    protected TConnectionInformation ConnectionInformation { get; private set; } = default!;

    protected BusCanNodeListerActorBase(IApciPlusService apciPlusService, IMapperService mapperService,
        ILogService logService, ITea2PlusExtendedSessionService tea2PlusExtendedSessionService)
        : base(mapperService, logService)
    {
        ApciPlusService = apciPlusService;
        this.tea2PlusExtendedSessionService = tea2PlusExtendedSessionService;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }
    
    private void Idle()
    {
        ReceiveAsync<BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection>>(RequestNodes);
    }

    /// <summary>
    /// CancelMessage is registered before the IMessage catch-all because Akka tries handlers in
    /// registration order. Cancelling signals the token source that was handed to the subclass's
    /// observable.
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
        });
        
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, nameof(Busy), $"ListingNodes, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private async Task RequestNodes(BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> message)
    {
        // Parent, ReplyTo and Self are captured as locals because the observable callbacks can run
        // outside the actor's message context, where Context and Sender are not valid.
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        ConnectionInformation = message.ConnectionInformation;
        IDisposable? nodeRequestDisposable = null;
        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            
            if (ShouldExtendSession())
            {
                // The session is entered with the connection and the value 3. LeaveExtendedSession
                // passes the same value when leaving.
                tea2PlusExtendedSessionService.EnterSession(message.Connection, 3);
            }
            var nodeObservable = await CreateNodeRequestObservable<BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection>>(message: message, cancellationTokenSource: cancellationTokenSource);
            // The actor switches to Busy only after the observable is created. If creation throws,
            // it stays in Idle and the catch block reports the error.
            Become(() => Busy(cancellationTokenSource));
            var resultNodes = new List<INode>();
            // An initial progress message without a result tells the requester that listing has
            // started.
            replyTo.Tell(new BusListNodesProgressMessage(progress), self);
            nodeRequestDisposable = nodeObservable.Subscribe(
                onNext: onNext =>
                {
                    try
                    {
                        LogService.Info($"Progress: {onNext.Progress}");;
                        progress.UpdateProgress(onNext.Progress); //uint
                        var results = MapperService.Map<IReadOnlyList<ListNodesResult>>(onNext);
                        var newNew = results.Where(r => r.Node is not null).Select(r => r.Node!).ToList();
                        // The cast to TNode throws if the mapper yields another node type. The
                        // catch below then turns that into an error result.
                        newNew.ForEach(cn => EnrichNode((TNode)cn));
                        // Nodes are deduplicated against everything already reported in this
                        // request, using the nodes' equality. For example, batches {A, B} and then
                        // {B, C} report only C the second time.
                        var newItems = newNew.Where(cn => !resultNodes.Contains(cn)).ToList();
                        resultNodes.AddRange(newItems);
                        // The error of the first mapped result is attached to every message sent
                        // for this batch.
                        var error = results?[0]?.Error;
                        if (newItems.Count != 0)
                        {
                            foreach (var cn in newItems.ToEmptyIfNull())
                            {
                                var result = new ListNodesResult{ Node = cn, Progress = progress.Value, Error = error };
                                replyTo.Tell(new BusListNodesProgressMessage(progress, result), self);
                                if (CreateBusAddNodeToCacheMessage(cn) is { } busAddNodeToCacheMessage)
                                {
                                    parent.Tell(busAddNodeToCacheMessage, self);
                                }
                            }
                        }
                        else
                        {
                            // A batch with no new nodes still sends a progress message, so the
                            // requester sees progress advance.
                            var listNodesResult = new ListNodesResult { Progress = progress.Value, Error = error };
                            var busListNodesProgressMessage = new BusListNodesProgressMessage(progress, listNodesResult);
                            replyTo.Tell(busListNodesProgressMessage, self);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while handling one batch is reported as an error result, and
                        // the subscription keeps running.
                        LogService.Error("OnNextException: " + e.CreateReport());
                        var errorResult = MapperService.Map<ListNodesResult>(e);
                        replyTo.Tell(new BusListNodesProgressMessage(progress,errorResult), self);
                    }
                },
                onError: onError =>
                {
                    // The session is left before HandleError so that it is released even if error
                    // handling fails later.
                    LeaveExtendedSession(message);
                    LogService.Error("Errored: " + onError.CreateReport());
                    HandleError(onError, MapperService, replyTo, self, parent);
                    nodeRequestDisposable?.Dispose();
                },
                onCompleted: () =>
                {
                    LeaveExtendedSession(message);
                    LogService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var progressMessage = new BusListNodesCompletedMessage(progress);
                    replyTo.Tell(message: progressMessage, sender: self);
                    // Completion also goes to the parent unless the parent is the requester, which
                    // avoids a duplicate message.
                    if (parent.Equals(replyTo) == false)
                    {
                        parent.Tell(message: progressMessage, sender: self);
                    }
                    nodeRequestDisposable?.Dispose();
                });
        }
        catch (Exception e)
        {
            // This catch covers failures before or during subscription, such as session entry or
            // observable creation, so nodeRequestDisposable may still be null here.
            LeaveExtendedSession(message);
            LogService.Error("Exception: " + e.CreateReport());
            HandleError(e, MapperService, replyTo, self, parent);
            nodeRequestDisposable?.Dispose();
        }
    }

    /// <summary>
    /// The implementation should honour the token source, because it is the only way a
    /// CancelMessage in Busy stops the listing.
    /// </summary>
    protected abstract Task<IObservable<TResponse>> CreateNodeRequestObservable<TMessage>(TMessage message,
        CancellationTokenSource cancellationTokenSource)
        where TMessage : BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection>;

    protected abstract void EnrichNode(TNode node);

    /// <summary>
    /// This mirrors the entry check in RequestNodes, so a session is only left when
    /// ShouldExtendSession says one was entered.
    /// </summary>
    private void LeaveExtendedSession(BusListNodesMessageBase<TNodeId,TConnectionInformation,TConnection> message)
    {
        if (!ShouldExtendSession())
        {
            return;
        }
        
        tea2PlusExtendedSessionService.LeaveSession(message.Connection, 3);
    }

    protected abstract bool ShouldExtendSession();
}
