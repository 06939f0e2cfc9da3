/*
 * Fans one parameter-listing request out to several adapter actors and merges their streamed
 * replies into a single observer stream. The actor starts idle; a list request switches it to a
 * busy state that holds the inputs, the observer and the expected adapter count, then messages
 * every adapter. While busy, each adapter progress reply is forwarded as a result carrying the
 * combined progress. Once every adapter has reported completion, requested parameter ids that
 * never arrived are reported as errors, then a final result is sent, the observer is completed and
 * the parent is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ListParameters;

internal class ProdComParameterListerActor : ProdComExecutorActorBase<IListParametersResult>
{
    public ProdComParameterListerActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComListParametersMessage>(OnListParametersRequested);
    }

    /// <summary>
    /// The handlers registered here replace Idle's, so further list requests are not handled by
    /// Idle's handler while this state is active.
    /// </summary>
    private void Busy(IReadOnlyList<IListParameterInput> listParameterInputs,
        IObserver<IListParametersResult> observer, int adapterCount)
    {
        // Keep track of parameters for which no result has been received
        Dictionary<IParameterId, bool> parameterIds = listParameterInputs
            .SelectMany(lpi => lpi.ParameterFilters.OfType<IParameterIdFilter>(),
                (lpi, pif) => new { lpi, pif })
            .GroupBy(a => a.pif.ParameterId, a => a.pif)
            .Select(g => KeyValuePair.Create(g.Key, false))
            .ToDictionary();

        // Continuously record latest progress of all adapter actors
        CompositionProgress compositionProgress = new();
        var completedAdapters = new HashSet<IActorRef>();

        Receive<ErroredMessage>(message =>
        {
            // Composition switches to error if any message returns it.
            compositionProgress.MarkAsErrored();
            // The observer error and parent notification happen only if the status reads Errored
            // after marking.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);

                // Propagate error to parent
                Context.Parent.Tell(message);
            }
        });

        Receive<AdapterListParametersProgressMessage>(message =>
        {
            // Replies with no value or no parameter, or with ids not requested by a filter, leave
            // the tracking map unchanged.
            if (message.Value?.Parameter?.Id is { } pid && parameterIds.ContainsKey(pid))
                parameterIds[pid] = true;

            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            // An error on the message itself takes precedence over an error carried by the result
            // value.
            var exception = message.Error ?? ((IResult)message.Value)?.Error;

            var newResult = new ListParametersResult
            {
                Progress = compositionProgress.Value,
                Parameter = message.Value?.Parameter,
                Error = exception
            };
            observer.OnNext(newResult);
        });

        Receive<AdapterListParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            completedAdapters.Add(Sender);
            // Completions are counted per distinct sender, so a repeated completion from one
            // adapter is not counted twice; with three adapters, the first two return here and the
            // third runs the summary.
            if (completedAdapters.Count < adapterCount)
            {
                return;
            }

            compositionProgress.MarkAsCompleted();
            // Check for missing parameters
            var missingParameterIds = parameterIds
                .Where(pi => pi.Value is false)
                .Select(mpi => mpi.Key)
                .ToList()
                .ToEmptyIfNull();
            // Missing parameters are reported only once, after all adapters have completed.
            foreach (IParameterId parameterId in missingParameterIds)
            {
                var exception = new MissingParameterException(parameterId);

                var newResult = new ListParametersResult
                {
                    Progress = compositionProgress.Value,
                    Parameter = new Parameter { Id = parameterId },
                    Error = exception
                };
                observer.OnNext(newResult);
            }
            
            // The final empty-parameter result, observer completion and parent notification run
            // only when the status reports finished.
            if (compositionProgress.Status.IsFinished())
            {
                ListParametersResult finalResult = new()
                {
                    Progress = compositionProgress.Value
                };
                observer.OnNext(finalResult);

                var completeMessage = new ProdComListParametersCompletedMessage(message.Progress);
                observer.OnCompleted();
                Context.Parent.Tell(completeMessage);
            }
        });
    }

    private void OnListParametersRequested(ProdComListParametersMessage message)
    {
            // The state switches before any request goes out, so replies from adapters meet the
            // Busy handlers.
            Become(() => Busy(message.ListParameterInputs, message.Observer, message.AdapterActors.Count));
            foreach (var adapterActor in message.AdapterActors)
            {
                // Self is passed so each adapter knows to reply to this actor.
                var newMessage = new AdapterListParametersMessage(Self, message.PartnerId,
                    message.ProductInformation, message.ListParameterInputs, null, message.DisableDtcControl);
                adapterActor.Tell(newMessage);
            }
    }
}
