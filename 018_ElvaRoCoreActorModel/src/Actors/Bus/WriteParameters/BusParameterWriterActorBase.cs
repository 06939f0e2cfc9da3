using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;

/// <summary>
///     Base actor for writing parameters that implements the CompositionPattern.
///     Holds a protected readonly CompositionProgress instance.
/// </summary>
internal abstract class BusParameterWriterActorBase : ProdComActorBase
{
    // Child messages for broadcast and node writers
    private BusChildWriteParametersMessageBase nodeChildWriteParametersMessage;
    private IActorRef broadcastParameterWriterActor;
    private IActorRef nodeParameterWriterActor;
    private ulong childActorIndex;
    private readonly IActorRef parent = Context.Parent;

    protected IActorRef ReplyTo;

    // The composition progress instance (readonly)
    private readonly CompositionProgress compositionProgress = new CompositionProgress();

    /// <summary>
    ///     Parameter progress of the derived actor.
    /// </summary>
    protected readonly SingleProgress Progress = new SingleProgress();


    protected abstract BusChildWriteParametersMessageBase CreateChildMessage(IReadOnlyList<IWriteParameterInput> inputs);

    /// <summary>
    /// Child parameter writer actor
    /// </summary>
    protected abstract IActorRef CreateParameterWriterChildActor();

    protected BusWriteParametersMessageBase CurrentMessage { get; private set; } = null;

    #region Actor Lifecycle Methods

    protected override void PreStart()
    {
           // The actor accepts a write request only in Idle; the handlers never return to Idle, so
           // it serves one request.
           Become(Idle);
    }

    protected virtual void Idle()
    {
        Receive<BusWriteParametersMessageBase>(message =>
        {
            CurrentMessage = message;
            // Progress and completion replies go to ReplyTo taken from the message, not to the
            // Sender of the request.
            ReplyTo = message.ReplyTo;
            OrchestrateWriteParameters(message.WriteParameterInputs, message.NodeActors);
        });
    }

    private void Broadcasting()
    {
        Receive<BusChildWriteParametersProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            ReplyTo.Tell(new BusWriteParametersProgressMessage(compositionProgress, message.Value));
        });

        Receive<BusChildWriteParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            var finished = compositionProgress.Status.IsFinished();
            // If every child has already reported finished, there were no direct writes to run, so
            // the actor completes now instead of starting the node phase.
            if (!finished)
            {
                // Move to second phase: send nodeChildWriteParametersMessage to nodeParameterWriterActor
                Become(WritingParametersWithNodes);
                nodeParameterWriterActor.Tell(nodeChildWriteParametersMessage);
                ReplyTo.Tell(new BusWriteParametersProgressMessage(compositionProgress));
            }
            else
            {
                HandleCompletion(finished);
            }
        });
        HandleErroredMessage();
        HandleCancelMessage();
        HandleInvalidMessage(nameof(Broadcasting));
    }

    private void WritingParametersWithNodes()
    {
        Receive<BusChildWriteParametersProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            ReplyTo.Tell(new BusWriteParametersProgressMessage(compositionProgress, message.Value));
        });

        Receive<BusChildWriteParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            HandleCompletion(compositionProgress.Status.IsFinished());
        });
        HandleErroredMessage();
        HandleCancelMessage();
        HandleInvalidMessage(nameof(WritingParametersWithNodes));
    }

    #endregion


    #region Message Handling Methods

    protected void OrchestrateWriteParameters(IReadOnlyList<IWriteParameterInput> writeParameterInputs,
        IReadOnlyDictionary<INode, IActorRef> nodeActors)
    {
        // A null NodeId marks a write addressed to all devices; a set NodeId marks a write to one
        // device. A null input list leaves both lists null.
        var broadcastWriterParametersInputs =
            writeParameterInputs?.Where(lpi => lpi.NodeId == null).ToList();

        var directWriterParameterInputs =
            writeParameterInputs?.Where(lpi => lpi.NodeId != null).ToList();

        // If there are direct write inputs, create the node parameter writer actor and
        // prepare its message now (direct writes waits for broadcast completion first).
        if (!directWriterParameterInputs.IsNullOrEmpty())
        {
            nodeParameterWriterActor = CreateParameterWriterChildActor();
            // Both children are registered with empty progress before either starts, so the first
            // combined progress sent to the requester already covers both phases.
            compositionProgress.AddProgress(nodeParameterWriterActor, EmptyProgress.Instance);
            // The node message is built now but held until broadcast completion, because writes
            // addressed to all devices must go first.
            nodeChildWriteParametersMessage = CreateChildMessage(directWriterParameterInputs);
        }

        // If there are broadcast inputs, create the broadcast parameter writer actor.
        if (broadcastWriterParametersInputs is { Count: >  0 })
        {
            broadcastParameterWriterActor = CreateParameterWriterChildActor();
            compositionProgress.AddProgress(broadcastParameterWriterActor, EmptyProgress.Instance);
        }
        
        ReplyTo.Tell(new BusWriteParametersProgressMessage(compositionProgress));

        // Phase 1: if broadcast exists, become Broadcasting and start it
        if (!broadcastWriterParametersInputs.IsNullOrEmpty())
        {
            Become(Broadcasting);
            broadcastParameterWriterActor.Tell(CreateChildMessage(broadcastWriterParametersInputs!));
            return;
        }

        // Phase 2 (no broadcast): go directly to WritingParametersWithNodes and start the node writer if present.
        Become(WritingParametersWithNodes);
        // Reached only when there are no broadcast inputs; if there are no direct inputs either,
        // the node writer and its message were never created, so an empty or null input list
        // completes at once.
        if (nodeParameterWriterActor == null)
        {
            HandleCompletion(true);
            return;
        }
        nodeParameterWriterActor.Tell(nodeChildWriteParametersMessage);
    }

    private void HandleCompletion(bool completed)
    {
        if (completed)
        {
            var message = new BusWriteParametersCompletedMessage(compositionProgress);
            ReplyTo.Tell(message);
            // The parent is told as well as the requester, so the owner learns of completion even
            // when ReplyTo is a different actor.
            parent.Tell(message);
            return;
        }

        ReplyTo.Tell(new BusWriteParametersProgressMessage(compositionProgress));
    }

    protected void HandleErroredMessage()
    {
        Receive<ErroredMessage>(message =>
        {
            // On error all registered children are stopped, and the error goes to both the
            // requester and the parent.
            compositionProgress.GetChildrenActors().ForEach(x => x.Tell(PoisonPill.Instance));
            ReplyTo.Tell(message);
            parent.Tell(message);
        });
    }

    protected void HandleCancelMessage(CancellationTokenSource cancellationTokenSource = null)
    {
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
            // Cancellation is forwarded to the children and does not stop them; their later
            // progress or completion replies still drive the state handlers.
            compositionProgress.GetChildrenActors().ForEach(x => x.Tell(message));
        });
    }

    protected void HandleInvalidMessage(string state)
    {
        // This is registered after the specific handlers, so it only catches other IMessage types,
        // such as a new write request that arrives while busy.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, state,
                $"Busy, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    #endregion
}
