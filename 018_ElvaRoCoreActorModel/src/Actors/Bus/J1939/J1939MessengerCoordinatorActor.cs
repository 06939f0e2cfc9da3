/*
 * Sits in front of one J1939MessengerActor, shares its answers between requesters and reports
 * progress to each requester. Each requested PGN is keyed by PGN and source address in parameters,
 * whose entries hold the list of waiting requesters and the cached response. Keys with a cached
 * response are answered at once; the rest go to the messenger in one batch, and each response that
 * comes back is sent to every requester still waiting on that key. When a requester's progress is
 * finished it is removed from every entry, entries left without requesters are dropped along with
 * their cache, and the requester gets a completed message.
 */
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.J1939.Engine;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

internal class J1939MessengerCoordinatorActor : ProdComActorBase
{
    private readonly ILogService logService;
    /// <summary>
    /// Maps a "pgn-source" key to its waiting requesters and to the response once it arrives;
    /// entries last only while some requester is listed.
    /// </summary>
    private readonly Dictionary<string, J1939ResponseHandler> parameters = new();
    /// <summary>
    /// Created with the actor and replaced after each readout error.
    /// </summary>
    private IActorRef messengerActor = Context.CreateActor<J1939MessengerActor>();

    public J1939MessengerCoordinatorActor([DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(logService);
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        // Every requester hands its connection here first; the messenger sets the adapter up with it.
        Receive<J1939ConnectionMessage>(message => messengerActor.Tell(message));

        Receive<J1939PgnRequestMessage>(message =>
        {
            // toRequest gathers PGNs the messenger must read; toProcess gathers keys already
            // answered from the cache.
            var toRequest = new List<J1939PgnMessage>();
            var toProcess = new List<string>();
            foreach (var pgn in message.Pgns)
            {
                var key = GetPgnKey(pgn.Pgn, pgn.SourceAddress);
                if (!parameters.TryGetValue(key, out var value))
                {
                    // A new key gets one receiver in NotExecuted state and is requested.
                    parameters.Add(key, new J1939ResponseHandler { ReceiverList = new List<J1939Receiver>(1) { new() { State = J1939MessageState.NotExecuted, ReplyTo = message.ReplyTo } } });
                    toRequest.Add(pgn);
                    continue;
                }

                if (value.Response != null)
                {
                    // If the response is already available, we can add it to the receiver list
                    value.ReceiverList.Add(new J1939Receiver { State = J1939MessageState.Processed, ReplyTo = message.ReplyTo });
                    toProcess.Add(key);
                }
                else
                {
                    // A key without a response yet is requested again, even while another
                    // requester's request for it is still outstanding.
                    value.ReceiverList.Add(new J1939Receiver { State = J1939MessageState.NotExecuted, ReplyTo = message.ReplyTo });
                    toRequest.Add(pgn);
                }
            }

            // Cached answers go out before the batch is forwarded; if all of this requester's keys
            // are cached, these calls already finish it.
            foreach (var pgn in toProcess)
            {
                SendsResponse(pgn, message.ReplyTo);
            }

            // If there are any PGNs to request, we send a new message to the messenger actor
            if (toRequest.Any())
            {
                // The batch keeps the original requester as ReplyTo, but the messenger replies to
                // its sender, which is this actor.
                var requestMessage = new J1939PgnRequestMessage(toRequest, message.ReplyTo);
                messengerActor.Tell(requestMessage);
            }
        });

        Receive<J1939PgnResponseMessage>(message =>
        {
            // The key uses the request's source address that the messenger echoes back, so all
            // answers to a global request arrive under the global key.
            var pgn = GetPgnKey(message.Pgn, message.SourceAddress);
            if (!parameters.TryGetValue(pgn, out var value) || value == null)
            {
                logService.Warn($"Received unexpected response for PGN: {message.Pgn} from source address: {message.SourceAddress}.");
                return;
            }

            /* Fulfil the cached value, set the value to the result from the messenger */
            value.Response = message;

            /* For all receivers that are waiting for the result, send the response */
            foreach (var receiver in value.ReceiverList.Where(receiver => receiver.State == J1939MessageState.NotExecuted))
            {
                // Marking Processed before sending keeps this receiver from being answered again
                // by a later response for the same key.
                receiver.State = J1939MessageState.Processed;
                SendsResponse(pgn, receiver.ReplyTo);
            }
        });


        Receive<J1939PgnReadoutErroredMessage>(message =>
        {
            // The error is passed on with a fresh progress marked as errored.
            var progress = new SingleProgress();
            progress.MarkAsErrored();
            var errorMessage = new J1939PgnReadoutErroredMessage(message.Exception, progress, null);
            message.ReplyTo.Tell(errorMessage);

            // The messenger is stopped after any error and a fresh one takes its place, so later
            // requests (each sent after its requester's connection) still reach a messenger.
            messengerActor.Tell(PoisonPill.Instance);
            messengerActor = Context.CreateActor<J1939MessengerActor>();
        });
    }

    /// <summary>
    /// Sends the requester its progress message for the key and then checks whether it has
    /// finished; nothing is sent when the requester is not listed under any key.
    /// </summary>
    private void SendsResponse(string key, IActorRef replyTo)
    {
        var progressMessage = CreateProgressMessage(replyTo, key);
        if (progressMessage == null)
        {
            logService.Warn("No progress message created for PGN: " + key + ".");
            return;
        }

        replyTo.Tell(progressMessage);
        HandleCompletedMessage(replyTo, progressMessage);
    }

    private void HandleCompletedMessage(IActorRef replyTo, J1939PgnResponseProgressMessage progressMessage)
    {
        // Only a finished progress clears the requester out of parameters.
        if (!progressMessage.Progress.Status.IsFinished())
        {
            return;
        }

        /* Remove the receivers that are waiting for the response */
        parameters.ForEach(kvp =>
        {
            // Each matching entry's receiver list is replaced by a new list without this requester
            // rather than changed in place.
            if (kvp.Value.ReceiverList.Any(receiver => receiver.ReplyTo.Equals(replyTo)))
            {
                logService.Debug($"Removing completed PGN: {kvp.Key} for replyTo: {replyTo.Path}");
                var remainingReceivers = new List<J1939Receiver>();
                remainingReceivers.AddRange(kvp.Value.ReceiverList.Where(receiver => !receiver.ReplyTo.Equals(replyTo)));
                kvp.Value.ReceiverList = remainingReceivers;
            }
        });

        /* Remove pgns from request that have no listeners. */
        parameters.Where(kvp => kvp.Value.ReceiverList.IsNullOrEmpty())
            .Select(kvp => kvp.Key)
            .ForEach(pgn =>
            {
                // Entries with no requester left are dropped together with their cached response,
                // so a later request for the key reads the bus again.
                logService.Debug($"Removing completed PGN: {pgn} from parameters requested dictionary.");
                parameters.Remove(pgn);
            });

        /* To avoid adding, we will create a new one instead and make the Pgn Completed message
        and copy the progress from the message */
        var responseMessage = new J1939PgnCompletedMessage(progressMessage.Progress);
        // The completed message reuses the progress of the last progress message sent.
        replyTo.Tell(responseMessage);
    }

    private static SingleProgress CalculateProgress(int parametersCount, int processedParametersCount)
    {
        var progress = new SingleProgress();
        // Percentage is floor(100 / count x processed) in decimal, e.g. 4 keys with 3 answered
        // give 75 and with 4 answered give 100, which alone marks the progress completed.
        var progressPercentage = (uint)Math.Floor((decimal)100 / parametersCount * processedParametersCount);
        progress.UpdateProgress(progressPercentage);
        if (progressPercentage == 100)
        {
            progress.MarkAsCompleted();
        }

        return progress;
    }

    private static string GetPgnKey(int pgn, byte sourceAddress)
    {
        // E.g. PGN 65226 from source 0 gives "65226-0", so one PGN asked of two addresses is kept
        // in two entries.
        return $"{pgn}-{sourceAddress}";
    }

    private J1939PgnResponseProgressMessage? CreateProgressMessage(IActorRef replyTo, string pgnToRespond)
    {
        // Counts the keys this requester is listed under and how many of them hold a response; the
        // query is evaluated anew by each Count.
        var applicableParameters =
            parameters.Where(kvp => kvp.Value.ReceiverList.Any(receiver => receiver.ReplyTo.Equals(replyTo)));
        var responsesCount = applicableParameters.Count(res => res.Value.Response is not null);

        // No key lists the requester, so no progress can be computed and null is returned.
        if (applicableParameters.IsNullOrEmpty())
        {
            return null;
        }

        var progress = CalculateProgress(applicableParameters.Count(), responsesCount);
        parameters.TryGetValue(pgnToRespond, out var valueToRespond);

        if (valueToRespond == null || valueToRespond.Response == null)
        {
            logService.Warn("No response found for PGN: " + pgnToRespond + ".");
            // Key without a response: zero PGN and address, no payload and state NotExecuted,
            // while the progress still counts the requester's other keys.
            return new J1939PgnResponseProgressMessage(0, null, 0, progress, J1939MessageState.NotExecuted);
        }

        var response = valueToRespond.Response;

        return new J1939PgnResponseProgressMessage(response.Pgn, response.Response, response.SourceAddress, progress, response.State);
    }
}
