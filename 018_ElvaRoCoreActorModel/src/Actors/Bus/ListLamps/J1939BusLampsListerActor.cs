/*
 * Gathers J1939 indicator lamp states by delegating to a fault-lister child actor and merging what
 * it reports. Idle waits for a list request, spawns the child, asks it for active faults and
 * switches to Busy. Busy collects the lamps from each child progress message and forwards progress
 * to the requester. On completion it merges each lamp kind across all collected reports, then
 * tells the requester and the parent and stops the child. On an error it marks progress as
 * errored, stops the child and hands off to HandleError.
 */
namespace ElvaRo.Core.ActorModel.Actors.Bus.ListLamps;

using global::System.Collections.Immutable;
using global::System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Represents an actor that lists the state of indicator lamps on an J1939 bus.
/// </summary>
internal class J1939BusLampsListerActor : ProdComActorBase
{
    private readonly ILogService logService;
    /// <summary>
    /// Progress tracker held on the actor, not on the request, so every progress and completion
    /// message sent to the requester carries this same object.
    /// </summary>
    private readonly SingleProgress singleProgress = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="J1939BusLampsListerActor"/> class.
    /// </summary>
    /// <param name="logService">The log service.</param>
    public J1939BusLampsListerActor([DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(logService);
        this.logService = logService;
    }

    /// <inheritdoc/>
    protected override void PreStart() => this.Become(() => this.Idle());

    private void Idle()
    {
        this.Receive<J1939BusListLampsMessage>(message =>
        {
            // The requester gets an empty progress report before the child is created or asked to
            // work.
            message.ReplyTo.Tell(new BusListLampsProgressMessage(EmptyProgress.Instance));

            // The child is created per request; it is stopped with a PoisonPill on completion or
            // error.
            var faultListerActor = Context.CreateActor<J1939FaultListerActor>();
            var listLampsMessage = new J1939ListFaultsMessage(
                message.Connection,
                this.Self,
                message.MessengerCoordinator,
                message.AcknowledgeCache,
                J1939FaultProperties.Active,
                true);

            faultListerActor.Tell(listLampsMessage);

            // Become swaps Idle's handler for Busy's, and Busy keeps the child and the requester
            // in its closures.
            this.Become(() => this.Busy(faultListerActor, message.ReplyTo));
        });
    }

    private void Busy(IActorRef executorActor, IActorRef replyTo)
    {
        // Local to this Busy call and captured by its handlers, so every entry into Busy starts
        // with an empty list.
        var lamps = new List<ILamps>();

        this.Receive<J1939ListFaultsProgressMessage>(message =>
        {
            // Takes the child's progress value; the lamps are added only when a result is present.
            this.singleProgress.UpdateProgress(message.Progress.Value);

            if (message.Result?.Lamps != null)
            {
                lamps.Add(message.Result.Lamps);
            }

            replyTo.Tell(new BusListLampsProgressMessage(this.singleProgress));
        });

        this.Receive<J1939ListFaultsCompletedMessage>(message =>
        {
            this.singleProgress.MarkAsCompleted();

            // With no collected lamps, no result is sent and the requester gets only the completed
            // message.
            if (lamps.Count > 0)
            {
                var malfunctionIndicatorLamp = CreateLamp(
                    lamps.Select(x => x.MalfunctionIndicatorLamp).ToImmutableList(),
                    (isActive, flashStatus) => new MalfunctionIndicatorLamp(isActive, flashStatus));

                var redStopLamp = CreateLamp(
                    lamps.Select(x => x.RedStopLamp).ToImmutableList(),
                    (isActive, flashStatus) => new StopLamp(isActive, flashStatus));

                var amberWarningLamp = CreateLamp(
                    lamps.Select(x => x.AmberWarningLamp).ToImmutableList(),
                    (isActive, flashStatus) => new WarningLamp(isActive, flashStatus));

                var protectLamp = CreateLamp(
                    lamps.Select(x => x.ProtectLamp).ToImmutableList(),
                    (isActive, flashStatus) => new ProtectLamp(isActive, flashStatus));

                // Each lamp is the merge of that kind across all reports, built by CreateLamp.
                var aggregateLamps = new Lamps(malfunctionIndicatorLamp, amberWarningLamp, redStopLamp, protectLamp);
                var listLampsResult = new ListLampsResult
                {
                    Lamps = aggregateLamps,
                };

                // The result goes out as a progress message ahead of the completed message.
                replyTo.Tell(new BusListLampsProgressMessage(this.singleProgress, listLampsResult));

                this.logService.Debug($"List lamps completion for J1939: Malfunction Indicator: {malfunctionIndicatorLamp} Stop: {redStopLamp} Warning: {amberWarningLamp} Protect: {protectLamp}");
            }

            // One instance is sent to both the requester and the parent.
            BusListLampsCompletedMessage busListLampsCompletedMessage = new(this.singleProgress);

            replyTo.Tell(busListLampsCompletedMessage);
            Context.Parent.Tell(busListLampsCompletedMessage);
            executorActor.Tell(PoisonPill.Instance);
        });

        this.Receive<ErroredMessage>(
            message =>
            {
                // Marked before HandleError so the error report carries the errored state.
                this.singleProgress.MarkAsErrored();
                executorActor.Tell(PoisonPill.Instance);
                HandleError(message.Exception, replyTo, this.Self, Context.Parent);
            });
    }

    /// <summary>
    /// Merges one lamp kind from several reports into one lamp, using the given constructor to
    /// build the concrete type.
    /// </summary>
    private static TLamp CreateLamp<TLamp>(
        IReadOnlyList<ILamp> lamps,
        Func<bool, FlashStatus, TLamp> constructor)
    {
        // Active if any report is active; for example, one active lamp with Off and one inactive
        // lamp with Slow give isActive true and Slow.
        bool isActive = lamps.Any(x => x.IsActive);
        // Only Slow and Fast count as flashing; other values are dropped, and the result falls
        // back to Off when nothing flashes. OrderByDescending picks the higher enum value,
        // so Fast wins only if it is declared after Slow.
        FlashStatus flashStatus = lamps
            .Where(x => x.FlashStatus == FlashStatus.Slow || x.FlashStatus == FlashStatus.Fast)
            .OrderByDescending(x => x.FlashStatus)
            .Select(x => x.FlashStatus)
            .FirstOrDefault(FlashStatus.Off);

        return constructor(isActive, flashStatus);
    }
}
