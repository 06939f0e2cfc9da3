/*
 * Fans a bus-level parameter control request out to node actors and merges their replies for the
 * requester. An Idle request is split by node id, and each matching node actor gets one message
 * that names this actor for replies. The actor then turns Busy. While Busy, node progress,
 * completion and error messages update a shared CompositionProgress. They are relayed to the
 * requester, and to the parent when it differs, until a finished or errored status returns the
 * actor to Idle.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Linq;

using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Commands.ParameterControl;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Node.ControlParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

internal abstract class BusParameterControllerActorBase<TNode, TResponse> : ProdComActorBase
    where TNode : INode
    where TResponse : IParameterControlResponse
{
    private readonly ILogService logService;
    private readonly ISerializer serializer;

    /// <summary>
    /// Node actors of the current request. The list is cleared for each request, counted to size
    /// the progress, and used as the targets of a forwarded cancel.
    /// </summary>
    private readonly List<IActorRef> workingActors = new();

    /// <summary>
    /// Assigned only when a request reaches at least one node actor. The Busy handlers read it, so
    /// it stays unset until then.
    /// </summary>
    private CompositionProgress progress = null!;

    protected BusParameterControllerActorBase(IApciPlusService apciPlusService, IMapperService mapperService,
        ILogService logService, ISerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService, nameof(apciPlusService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));
        ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));
        this.ApciPlusService = apciPlusService;
        this.MapperService = mapperService;
        this.logService = logService;
        this.serializer = serializer;
        // Starting in Idle means only BusControlParametersMessage is handled until a request
        // arrives.
        this.Become(() => this.Idle());
    }

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }
    

    private void Idle()
    {
        Receive<BusControlParametersMessage<TNode>>(this.BusControlParametersMessageReceived);
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            this.progress.MarkAsErrored();
            // The requester and parent hear of the error, and the actor goes back to Idle, only
            // when the progress reports Errored after marking. Otherwise the actor stays Busy.
            if (this.progress.Status == ProgressStatus.Errored)
            {
                ErroredMessage erroredMessage = new ErroredMessage(message.Exception, this.progress);
                replyTo.Tell(erroredMessage);
                // Skips the parent when it is the requester, so it does not get the same message
                // twice.
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(erroredMessage);
                }

                this.Become(() => this.Idle());
            }
        });

        Receive<NodeControlParametersProgressMessage>(message =>
        {
            // Progress is keyed by Sender, so this must come from the node actor itself.
            this.progress.UpdateProgress(this.Sender, message.Progress);
            replyTo.Tell(new BusControlParametersProgressMessage(this.progress, message.Value));
        });

        Receive<NodeControlParametersCompletedMessage>(message =>
        {
            this.progress.UpdateProgress(this.Sender, message.Progress);
            // The completion is sent only once the combined status is finished. Its results are
            // those of this last completing node's message.
            if (this.progress.Status.IsFinished())
            {
                var busCompletedMessage = new BusControlParametersCompletedMessage(this.progress, message.Results);
                replyTo.Tell(busCompletedMessage);
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(busCompletedMessage);
                }

                this.Become(() => this.Idle());
            }
        });

        Receive<CancelMessage>(message => { this.workingActors?.ForEach(nodeActor => nodeActor.Tell(message)); });

    }

    private void BusControlParametersMessageReceived(BusControlParametersMessage<TNode> message)
    {
        this.Become(() => this.Busy(message.ReplyTo));
        this.workingActors.Clear();
        // Inputs are grouped by NodeId so each node gets one message with all its inputs, and
        // groups with no matching node actor are skipped. Example: inputs for nodes 1, 1 and 2
        // with only node 1 known send one message with two inputs and size the progress at 1.
        foreach (var groupedInput in message.ControlParameterInputs.GroupBy(input => input.NodeId))
        {
            if (message.NodeActors.Any(n => n.Key.Id.Equals(groupedInput.Key)))
            {
                var nodeActor = message.NodeActors.First(n => n.Key.Id.Equals(groupedInput.Key));
                this.workingActors.Add(nodeActor.Value);
                var nodeMessage = new NodeControlParametersMessage<TNode>(
                    this.Self, 
                    message.Connection,
                    message.PartnerId,
                    message.ConnectionInformation,
                    message.ProductInformation, 
                    nodeActor.Key, 
                    groupedInput.ToList());
                nodeActor.Value.Tell(nodeMessage);
            }
        }

        if (this.workingActors.IsNullOrEmpty())
        {
            // No progress is created here and the actor returns to Idle.
            message.ReplyTo.Tell(new ErroredMessage(new NodeNotFoundInCacheException(), ErroredProgress.Instance));
            this.Become(() => this.Idle());
        }
        else
        {
            this.progress = new CompositionProgress(this.workingActors.Count);
            message.ReplyTo.Tell(new BusControlParametersProgressMessage(progress));
        }
    }
}
