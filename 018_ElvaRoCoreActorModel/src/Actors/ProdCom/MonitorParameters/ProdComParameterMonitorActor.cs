/*
 * Sends one monitoring request to each adapter actor it is given and merges their replies into one
 * result stream for the caller's observer. On a request it leaves Idle for a Busy behaviour
 * holding a fresh CompositionProgress that tracks adapters by sender. Progress reports become
 * observer results, and once the combined status is finished, or errored, both the observer and
 * the parent actor are told.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.MonitorParameters;

internal class ProdComParameterMonitorActor : ProdComExecutorActorBase<IMonitorParametersResult>
{
    public ProdComParameterMonitorActor()
    {
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<ProdComMonitorParametersMessage>(HandleMonitorParameters);
    }

    /// <summary>
    /// A new tracker is built per job; since Become replaces the handlers, another monitoring
    /// request arriving while Busy goes unhandled.
    /// </summary>
    private void Busy(IObserver<IMonitorParametersResult> observer)
    {
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();

            // Reported only when the combined status, checked after marking, is Errored.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
            }
        });

        Receive<AdapterMonitorParametersProgressMessage>(message =>
        {
            // Keyed by sending adapter, so the combined value reflects all adapters rather than
            // the latest report.
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            var result = new MonitorParametersResult
            {
                Progress = compositionProgress.Value,
                Parameter = message.Value?.Parameter,
                Error = ((IResult)message.Value)?.Error
            };

            observer.OnNext(result);
        });

        Receive<AdapterMonitorParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // Earlier adapter completions only update progress; the final result and completion
            // are sent once.
            if (compositionProgress.Status.IsFinished())
            {
                var result = new MonitorParametersResult
                {
                    Progress = compositionProgress.Value
                };

                observer.OnNext(result);

                var completedMessage = new ProdComMonitorParametersCompletedMessage(compositionProgress);

                observer.OnCompleted();

                Context.Parent.Tell(completedMessage);
            }
        });
    }

    private void HandleMonitorParameters(ProdComMonitorParametersMessage message)
    {
        // Switch before sending so adapter replies reach the Busy handlers.
        Become(() => Busy(message.Observer));

        foreach (var adapter in message.AdapterActors)
        {
            // Self is passed so adapters report back to this actor.
            var msg = new AdapterMonitorParametersMessage(Self, message.PartnerId, message.ProductInformation, message.MonitorParameterInputs, message.CancellationToken, message.MonitoringInterval, null);

            adapter.Tell(msg);
        }
    }
}
