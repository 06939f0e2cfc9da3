/*
 * Asks every J1939 or J1587 bus actor for its lamp states and merges their reports into one lamp
 * result for the requester. In Idle, a list request is filtered to the supported bus actors, a
 * CompositionProgress is built from their count, each bus actor is told to list lamps, and the
 * actor switches to Busy holding the requester's reference. In Busy, progress messages fold any
 * reported lamps into the lamp fields. Completion messages advance the shared progress, and once
 * it is finished the merged lamps go to the requester, followed by a completion message that also
 * goes to the parent.
 */
namespace ElvaRo.Core.ActorModel.Actors.Adapter.ListLamps;

using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;
using ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;

internal class AdapterLampsListerActor : ProdComActorBase
{
    /// <summary>
    /// Bus actors whose key carries any other protocol are dropped in Idle and are never asked.
    /// </summary>
    private static readonly IReadOnlyList<ProtocolType> supportedProtocols = [ProtocolType.J1939, ProtocolType.J1587];
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    /// <summary>
    /// Assigned in Idle before the switch to Busy, which is why the Busy handlers dereference it
    /// with the null-forgiving operator.
    /// </summary>
    private CompositionProgress? compositionProgress;
    /// <summary>
    /// Active flags only move from false to true, so a lamp stays active once any bus has reported
    /// it active.
    /// </summary>
    private bool isMilActive = false;
    private bool isStopActive = false;
    private bool isWarningActive = false;
    private bool isProtectActive = false;
    /// <summary>
    /// Flash statuses start as Unknown and are then only replaced by a higher known enum value, as
    /// decided in UpdateLamps.
    /// </summary>
    private FlashStatus milFlashStatus = FlashStatus.Unknown;
    private FlashStatus stopFlashStatus = FlashStatus.Unknown;
    private FlashStatus warningFlashStatus = FlashStatus.Unknown;
    private FlashStatus protectFlashStatus = FlashStatus.Unknown;

    public AdapterLampsListerActor([DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));

        this.mapperService = mapperService;
        this.logService = logService;
    }

    protected override void PreStart() =>
        this.Become(() => this.Idle());

    private void Idle() =>
        this.Receive<AdapterListLampsMessage>(message =>
        {
            try
            {
                var busActors = message.BusActors
                    .Where(ba => supportedProtocols.Contains(ba.Key.ProtocolType))
                    .ToList();

                this.compositionProgress = new CompositionProgress(busActors.Count);
                // With no supported bus, the actor records one progress entry for itself, marks
                // completion and replies at once to both the requester and the parent, staying in
                // Idle.
                if (busActors.IsNullOrEmpty())
                {
                    this.compositionProgress.UpdateProgress(this.Self, new SingleProgress());
                    this.compositionProgress.MarkAsCompleted();
                    var completedMessage = new AdapterListLampsCompletedMessage(this.compositionProgress);
                    message.ReplyTo.Tell(completedMessage);
                    Context.Parent.Tell(completedMessage);
                    return;
                }

                // Each bus actor receives Self as its reply target, so its progress and completion
                // messages come back here with that bus as Sender.
                foreach (var busActorTuple in busActors
                    .Select(ba => (BusActor: ba.Value, Message: new BusListLampsMessage(Self, message.ProductInformation)))
                    .Where(m => !(m.Message is null)))
                {
                    busActorTuple.BusActor.Tell(busActorTuple.Message);
                }

                // Become replaces the Idle handlers, so list requests are not handled while Busy.
                this.Become(() => this.Busy(message.ReplyTo));
            }
            catch (Exception exception)
            {
                this.logService.Error("Errored: " + exception.CreateReport());
                // A failure during fan-out is logged and reported through HandleError with
                // ErroredProgress before the switch to Busy is reached.
                HandleError(ErroredProgress.Instance, exception, this.mapperService, message.ReplyTo, Self, Context.Parent);
            }
        });

    private void Busy(IActorRef replyTo)
    {
        this.Receive<ErroredMessage>(message =>
        {
            // The error is forwarded to the requester and the parent only if the progress status
            // reads Errored after marking.
            this.compositionProgress!.MarkAsErrored();
            if (this.compositionProgress.Status == ProgressStatus.Errored)
            {
                var erroredMessage = new ErroredMessage(message.Exception, this.compositionProgress);
                replyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
            }
        });

        this.Receive<BusListLampsProgressMessage>(message =>
        {
            // Sender identifies the reporting bus, so progress is tracked per bus actor.
            this.compositionProgress!.UpdateProgress(this.Sender, message.Progress);

            if (message.Value is not null && message.Value.Lamps is not null)
            {
                UpdateLamps(message.Value.Lamps);
            }

            replyTo.Tell(new AdapterListLampsProgressMessage(this.compositionProgress));
        });

        this.Receive<BusListLampsCompletedMessage>(message =>
        {
            this.compositionProgress!.UpdateProgress(this.Sender, message.Progress);

            // The lamps-bearing progress message is sent before the completion message, so the
            // requester has the result before it learns the request is complete.
            if (this.compositionProgress.Status.IsFinished())
            {
                var result = ConstructLampsResult();

                var adapterProgressMessage = new AdapterListLampsProgressMessage(this.compositionProgress, result);
                replyTo.Tell(adapterProgressMessage);

                var adapterCompletedMessage = new AdapterListLampsCompletedMessage(this.compositionProgress);
                replyTo.Tell(adapterCompletedMessage);
                Context.Parent.Tell(adapterCompletedMessage);
            }
            else
            {
                replyTo.Tell(new AdapterListLampsProgressMessage(this.compositionProgress));
            }
        });
    }

    /// <summary>
    /// Builds the result from the merged fields, passing them to Lamps in the order malfunction
    /// indicator, warning, stop, protect.
    /// </summary>
    private ListLampsResult ConstructLampsResult()
    {
        var MILResult = new MalfunctionIndicatorLamp(this.isMilActive, this.milFlashStatus);
        var AWLResult = new WarningLamp(this.isWarningActive, this.warningFlashStatus);
        var RSLResult = new StopLamp(this.isStopActive, this.stopFlashStatus);
        var PLResult = new ProtectLamp(this.isProtectActive, this.protectFlashStatus);

        return new ListLampsResult
        {
            Lamps = new Lamps(MILResult, AWLResult, RSLResult, PLResult)
        };
    }

    /// <summary>
    /// True only for a known new status with a larger enum value than the current one. A report of
    /// Unknown therefore never replaces a status that is already known.
    /// </summary>
    private static bool IsNewLampsResultGreaterThanCurrent(ILamp lamp, FlashStatus currentStatus) =>
            lamp.FlashStatus != FlashStatus.Unknown && currentStatus < lamp.FlashStatus;

    /// <summary>
    /// Merges one bus's report into the accumulated state, lamp by lamp, using the same two rules
    /// for each of the four lamps.
    /// </summary>
    private void UpdateLamps(ILamps lamps)
    {
        if (!this.isMilActive)
        {
            this.isMilActive = lamps.MalfunctionIndicatorLamp.IsActive;
        }

        // While the current status is Unknown, any reported status is taken, even another Unknown.
        // After that, only a higher known status replaces it.
        if (this.milFlashStatus == FlashStatus.Unknown || IsNewLampsResultGreaterThanCurrent(lamps.MalfunctionIndicatorLamp, this.milFlashStatus))
        {
            this.milFlashStatus = lamps.MalfunctionIndicatorLamp.FlashStatus;
        }

        if (!this.isWarningActive)
        {
            this.isWarningActive = lamps.AmberWarningLamp.IsActive;
        }

        if (this.warningFlashStatus == FlashStatus.Unknown || IsNewLampsResultGreaterThanCurrent(lamps.AmberWarningLamp, this.warningFlashStatus))
        {
            this.warningFlashStatus = lamps.AmberWarningLamp.FlashStatus;
        }

        if (!this.isStopActive)
        {
            this.isStopActive = lamps.RedStopLamp.IsActive;
        }

        if (this.stopFlashStatus == FlashStatus.Unknown || IsNewLampsResultGreaterThanCurrent(lamps.RedStopLamp, this.stopFlashStatus))
        {
            this.stopFlashStatus = lamps.RedStopLamp.FlashStatus;
        }

        if (!this.isProtectActive)
        {
            this.isProtectActive = lamps.ProtectLamp.IsActive;
        }

        if (this.protectFlashStatus == FlashStatus.Unknown || IsNewLampsResultGreaterThanCurrent(lamps.ProtectLamp, this.protectFlashStatus))
        {
            this.protectFlashStatus = lamps.ProtectLamp.FlashStatus;
        }
    }
}
