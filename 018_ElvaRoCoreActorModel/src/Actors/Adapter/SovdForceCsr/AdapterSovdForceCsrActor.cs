/*
 * Relays a force-CSR request to the SOVD bus actor and passes the bus's replies back. The actor
 * starts in Idle; on a request it picks the SOVD entry from the supplied bus map, creates a fresh
 * progress tracker, switches to Busy bound to the requester, and only then tells the bus. In Busy,
 * each bus reply updates the shared progress field. Progress goes only to the requester, while
 * completion and errors go to both the requester and the parent.
 */
using Akka.Actor;
namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdForceCsr;

using Messages.Adapter.SovdForceCsr;
using Messages.Bus.SovdForceCsr;
using Domain;
using System;
using System.Linq;
using global::ElvaRo.Core.ActorModel.Messages;
using global::ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
///     Actor responsible for handling the force CSR change on a SOVD bus.
/// </summary>
internal class AdapterSovdForceCsrActor : ProdComActorBase
{
    private readonly global::ElvaRo.Core.Interfaces.ILogService logService;

    /// <summary>
    /// Assigned anew for each accepted request, before Busy is entered, and then mutated by every
    /// Busy handler.
    /// </summary>
    private SingleProgress compositionProgress;

    public AdapterSovdForceCsrActor(global::ElvaRo.Core.Interfaces.ILogService logService)
    {
        this.logService = logService;
    }

    /// <summary>
    /// Until a request is accepted, only AdapterSovdForceCsrMessage is handled.
    /// </summary>
    protected override void PreStart() => Become(() => Idle());

    private void Idle()
    {
        Receive<AdapterSovdForceCsrMessage>(OnForceCsrRequested, null);
    }

    private void Busy(Akka.Actor.IActorRef replyTo)
    {
        Receive<SovdBusForceCsrProgressMessage>(message =>
        {
            // Folds the bus's reported value into the adapter's own tracker and forwards that
            // tracker with the bus message's Value.
            this.compositionProgress.UpdateProgress(message.Progress.Value);
            replyTo.Tell(new AdapterSovdForceCsrProgressMessage(this.compositionProgress, message.Value));
        }, null);

        Receive<SovdBusForceCsrCompletedMessage>(message =>
        {
            this.compositionProgress.MarkAsCompleted();
            AdapterSovdForceCsrCompletedMessage completedMessage = new AdapterSovdForceCsrCompletedMessage(this.compositionProgress);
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

    private void OnForceCsrRequested(AdapterSovdForceCsrMessage message)
    {
        try
        {
            // The result is null only when BusActors is null; when no entry is SOVD,
            // FirstOrDefault returns a default pair whose Value is null.
            System.Collections.Generic.KeyValuePair<IConnectionInformation, Akka.Actor.IActorRef>? sovdBus = message.BusActors?.FirstOrDefault(static kv => kv.Key.ProtocolType == ProtocolType.Sovd);

            // Both cases above end here: a new progress is marked errored and wrapped in
            // AdapterNotSupportedException for the requester and parent, and the actor stays Idle.
            if (sovdBus == null || sovdBus.Value.Value == null)
            {
                Domain.SingleProgress progress = new Domain.SingleProgress();
                progress.MarkAsErrored();
                ErroredMessage errored = new ErroredMessage(new Core.Exceptions.AdapterNotSupportedException("SOVD bus not found."), progress);
                message.ReplyTo.Tell(errored);
                Context.Parent.Tell(errored);
                return;
            }

            // The progress is reset and the behaviour switched before the bus is told, with Self
            // as its reply address, so bus replies land in Busy.
            compositionProgress = new SingleProgress();
            Become(() => Busy(message.ReplyTo));
            sovdBus.Value.Value.Tell(new SovdBusForceCsrMessage(Self, message.Ecus, message.ProductInformation));
        }
        catch (Exception error)
        {
            // Failures while selecting or telling are passed to the base HandleError with the
            // requester, self and parent.
            HandleError(error, null, message.ReplyTo, Self, Context.Parent);
        }
    }
}
