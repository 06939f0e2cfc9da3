/*
 * Forwards a set-time request to the SOVD bus actor and relays that bus's progress, completion and
 * errors to the requester. The actor begins in Idle, and an incoming request selects the SOVD
 * entry from the given bus map. If one exists, it resets the shared progress tracker, moves to
 * Busy with the requester captured, and sends the bus a SovdBusSetTimeMessage carrying the product
 * information. Bus progress is mirrored to the requester only, while completion and errors also
 * reach the parent.
 */
using Akka.Actor;
namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdSetTime;

using Messages.Adapter.SovdSetTime;
using Messages.Bus.SovdSetTime;
using Domain;
using System;
using System.Linq;
using global::ElvaRo.Core.ActorModel.Messages;
using global::ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
///     Actor responsible for handling the setting of the time on a SOVD bus.
/// </summary>
internal class AdapterSovdTimeSetterActor : ProdComActorBase
{
    private readonly global::ElvaRo.Core.Interfaces.ILogService logService;

    /// <summary>
    /// Replaced for each accepted request and updated by the Busy handlers that follow.
    /// </summary>
    private SingleProgress compositionProgress;

    public AdapterSovdTimeSetterActor(global::ElvaRo.Core.Interfaces.ILogService logService)
    {
        this.logService = logService;
    }

    /// <summary>
    /// The actor accepts only AdapterSovdSetTimeMessage until it enters Busy.
    /// </summary>
    protected override void PreStart() => Become(() => Idle());

    private void Idle()
    {
        Receive<AdapterSovdSetTimeMessage>(OnSetTimeRequested, null);
    }

    private void Busy(Akka.Actor.IActorRef replyTo)
    {
        Receive<SovdBusSetTimeProgressMessage>(message =>
        {
            // Applies the bus's progress value to the local tracker, then sends that tracker with
            // the bus message's Value to the requester.
            this.compositionProgress.UpdateProgress(message.Progress.Value);
            replyTo.Tell(new AdapterSovdSetTimeProgressMessage(this.compositionProgress, message.Value));
        }, null);

        Receive<SovdBusSetTimeCompletedMessage>(message =>
        {
            this.compositionProgress.MarkAsCompleted();
            AdapterSovdSetTimeCompletedMessage completedMessage = new AdapterSovdSetTimeCompletedMessage(this.compositionProgress);
            replyTo.Tell(completedMessage);
            Context.Parent.Tell(completedMessage);
        }, null);

        Receive<ErroredMessage>(message =>
        {
            this.compositionProgress.MarkAsErrored();
            replyTo.Tell(message);
            Context.Parent.Tell(message);
        }, null);
    }

    private void OnSetTimeRequested(AdapterSovdSetTimeMessage message)
    {
        try
        {
            // This is null only if BusActors is null; with no SOVD key, the result is a default
            // pair whose actor reference is null.
            System.Collections.Generic.KeyValuePair<IConnectionInformation, Akka.Actor.IActorRef>? sovdBus = message.BusActors?.FirstOrDefault(static kv => kv.Key.ProtocolType == ProtocolType.Sovd);

            // The actor does not enter Busy when no SOVD bus actor is found: an errored progress
            // and an AdapterNotSupportedException go to both the requester and the parent.
            if (sovdBus == null || sovdBus.Value.Value == null)
            {
                Domain.SingleProgress progress = new Domain.SingleProgress();
                progress.MarkAsErrored();
                ErroredMessage errored = new ErroredMessage(new Core.Exceptions.AdapterNotSupportedException("SOVD bus not found."), progress);
                message.ReplyTo.Tell(errored);
                Context.Parent.Tell(errored);
                return;
            }

            // The progress is reset and the behaviour changed before sending, and Self is given as
            // the reply address so that the bus's answers are handled by Busy.
            compositionProgress = new SingleProgress();
            Become(() => Busy(message.ReplyTo));
            sovdBus.Value.Value.Tell(new SovdBusSetTimeMessage(Self, message.ProductInformation));
        }
        catch (Exception error)
        {
            // Any exception here is given to the base HandleError together with the requester,
            // self and parent.
            HandleError(error, null, message.ReplyTo, Self, Context.Parent);
        }
    }
}
