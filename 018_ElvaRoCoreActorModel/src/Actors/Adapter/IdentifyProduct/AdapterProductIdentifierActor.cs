/*
 * Fans one product identification request out to every bus connection and merges the replies into
 * a single shared CompositionProgress. The actor starts idle and accepts only the identify
 * request. That request switches it to the busy handlers, stores the requester, announces the
 * connection keys and sends each bus actor an identify message. While busy, every bus reply is
 * folded into the progress keyed by its sender. Progress goes to the requester; completion and
 * errors go to both the requester and the parent.
 */
using System;
using System.Net.Http;
using Akka.Actor;
using System.Collections.Immutable;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter;
using ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.IdentifyProduct;

internal class AdapterProductIdentifierActor : ProdComActorBase
{
    /// <summary>
    /// Both fields stay unset until an identify request arrives, and only the busy handlers read
    /// them.
    /// </summary>
    private IActorRef replyTo = null!;
    private CompositionProgress compositionProgress = null!;
    private readonly ILogService logService;

    public AdapterProductIdentifierActor(ILogService logService)
    {
        this.logService = logService;
        // Only the identify request is handled at first, and Busy has no handler for a second one.
        Become(Idle);
    }

    private void Idle()
    {
        Receive<AdapterIdentifyProductMessage>(HandleIdentifyProduct);
    }

    private void Busy()
    {
        Receive<ErroredMessage>(message =>
        {
            // The error is forwarded only when the combined status turns Errored, so one failing
            // bus need not end the whole identification; when it was the last bus, the others'
            // results complete it.
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                var msg = new ErroredMessage(message.Exception, compositionProgress);
                replyTo.Tell(msg);
                Context.Parent.Tell(msg);
            }
            else if (compositionProgress.Status.IsFinished())
            {
                HandleCompletedMessage(message);
            }
        });

        Receive<BusListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // List-nodes progress carries a node and J1939 progress carries a product value; each
            // message fills one slot and leaves the other null.
            replyTo.Tell(new AdapterIdentifyProductProgressMessage(compositionProgress, message.Value?.Node, null));
        });

        Receive<BusListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status.IsFinished())
            {
                HandleCompletedMessage(message);
            }
        });

        Receive<J1939BusIdentifyProductProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new AdapterIdentifyProductProgressMessage(compositionProgress, null, message.Value));
        });

        Receive<J1939BusIdentifyProductCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status.IsFinished())
            {
                HandleCompletedMessage(message);
            }
        });

        Receive<CancelMessage>(message =>
        {
            // The cancel is relayed to the actors the progress has recorded before this actor
            // stops itself.
            foreach (var childrenActor in compositionProgress.GetChildrenActors())
                childrenActor.Tell(message);
            // The PoisonPill is queued behind messages already in the mailbox, so those are still
            // handled first.
            Self.Tell(PoisonPill.Instance);
        });
    }

    private void HandleCompletedMessage(IMessage message)
    {
        compositionProgress.MarkAsCompleted();
        // The status is checked again after marking completion, and the completed message is sent
        // only if it still reports finished.
        if (compositionProgress.Status.IsFinished())
        {
            var msg = new AdapterIdentifyProductCompletedMessage(compositionProgress);
            replyTo.Tell(msg);
            Context.Parent.Tell(msg);
        }
    }

    private void HandleIdentifyProduct(AdapterIdentifyProductMessage message)
    {
        // Switching first is harmless because the fields below are set within this same message,
        // before any busy handler can run.
        Become(Busy);
        replyTo = message.ReplyTo;


        replyTo.Tell(new AdapterInformConnectionInformationMessage(message.BusConnections.Keys.ToImmutableList()));

        // The composition is sized by the connection count, so three buses give a progress over
        // three parts.
        compositionProgress = new CompositionProgress(message.BusConnections.Count);

        foreach (var busConnection in message.BusConnections)
        {
            // Self is the reply target, so bus results come back here and UpdateProgress can key
            // them by Sender.
            var busMsg = new BusIdentifyProductMessage(Self, null, null);

            busConnection.Value.Tell(busMsg);
        }
    }
}
