/*
 * Fans one list-parameters request out to several bus actors and merges their replies into one
 * stream for the requester, tracking each bus in a CompositionProgress keyed by sender. With more
 * than one bus, a parameter that one bus reports missing is held back until all buses finish, and
 * dropped if another bus returns it. Completion is reported once, after any misses still pending
 * are flushed.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

internal class J1939BusParameterListerAggregatorActor : ProdComActorBase
{
    private IActorRef? replyTo;
    private CompositionProgress? compositionProgress;
    private bool isSingleBus;
    private bool isCompleted;
    public J1939BusParameterListerAggregatorActor()
    {
        Become(Idle);
    }
    private readonly HashSet<IParameterId> resolvedParameterIds = [];
    private readonly Dictionary<IParameterId, BusListParametersProgressMessage> pendingMissingParameters = [];

    private void Idle()
    {
        Receive<AggregateBusListParametersMessage>(message =>
        {
            replyTo = message.Message.ReplyTo;
            compositionProgress = new CompositionProgress(message.BusActors.Count);
            // The deferral of missing parameters is skipped for a single bus, since no other bus
            // could resolve the id.
            isSingleBus = message.BusActors.Count == 1;
            Become(Busy);
            foreach (var busActor in message.BusActors)
            {
                // With Self as reply target every bus answers here, so Sender in the Busy handlers
                // tells which bus slot of the composite progress to update.
                busActor.Tell(new BusListParametersMessage(Self, message.Message.PartnerId, message.Message.ProductInformation, message.Message.ListParameterInputs, message.Message.DisableDtcControl, message.Message.IgnoreMswPresence));
            }
        });
    }

    private void Busy()
    {
        Receive<BusListParametersProgressMessage>(message =>
        {
            compositionProgress!.UpdateProgress(Sender, message.Progress);
            if (message.Error != null)
            {
                replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress, message.Error));
            }
            else
            {
                if (!isSingleBus)
                {
                    var parameterId = message.Value?.Parameter?.Id;
                    if (parameterId is not null)
                    {
                        // Example with buses A and B: A reports id X missing, so A's message is
                        // stored as pending. If B then returns X, X is marked resolved, the
                        // pending entry is removed and B's result is forwarded. If B also reports
                        // X missing, TryAdd keeps A's message, and X is sent once when both buses
                        // finish.
                        if (IsMissingParameter(message.Value!))
                        {
                            if (!resolvedParameterIds.Contains(parameterId))
                            {
                                // Defer this miss until all buses are done.
                                // If another bus resolves this id first, the deferred miss is suppressed.
                                pendingMissingParameters.TryAdd(parameterId, message);
                            }
                            // Keep waiting for overlapping bus responses before forwarding a miss.
                            replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress));
                            return;
                        }
                        resolvedParameterIds.Add(parameterId);
                        pendingMissingParameters.Remove(parameterId);
                    }
                }
                replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress, message.Value, message.WrappedValue));
            }
        });
        Receive<BusListParametersCompletedMessage>(message =>
        {
            compositionProgress!.UpdateProgress(Sender, message.Progress);
            ReportOutcome();
        });
        Receive<ErroredMessage>(message =>
        {
            // An error counts as that bus's final state. Only when the composite status becomes
            // Errored is an ErroredMessage sent; otherwise the error travels inside a progress
            // message and the other buses continue.
            compositionProgress!.UpdateProgress(Sender, ErroredProgress.Instance);
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                replyTo!.Tell(new ErroredMessage(message.Exception, compositionProgress));
            }
            else { 
                replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress, message.Exception));
                ReportOutcome();
            }
        });
    }

    /// <summary>
    /// Once every bus is finished, pending misses are flushed and completion is sent, and
    /// isCompleted stops this from repeating when more completions or errors arrive. Until then
    /// each call just forwards the current progress.
    /// </summary>
    private void ReportOutcome()
    {
        if (compositionProgress!.Status.IsFinished())
        {
            if (isCompleted)
            {
                return;
            }

            isCompleted = true;
            foreach (var missingMessage in pendingMissingParameters.Values)
            {
                replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress, missingMessage.Value, missingMessage.WrappedValue));
            }

            replyTo!.Tell(new BusListParametersCompletedMessage(compositionProgress));
        }
        else
        {
            replyTo!.Tell(new BusListParametersProgressMessage(compositionProgress));
        }
    }

    private static bool IsMissingParameter(Core.Interfaces.Results.IListParametersResult result)
    {
        // A result counts as missing only when some value carries a MissingParameterException;
        // null ParameterValues counts as not missing.
        if (result.Parameter.ParameterValues is null)
        {
            return false;
        }
        return result.Parameter.ParameterValues.Any(v => v.ProdComException is MissingParameterException);
    }
}
