/*
 * Runs one parameter write across several adapter actors and reports combined progress to one
 * observer. Idle accepts a ProdComWriteParametersMessage, switches to Busy with a new
 * CompositionProgress and sends an AdapterWriteParametersMessage to each adapter. Progress is
 * merged per sender, and each report also forwards the parameter id and error from that adapter
 * message. Completion reaches the observer and the parent only once the combined status counts as
 * finished; an error reaches both when the combined status reads Errored.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.WriteParameters;

internal class ProdComParameterWriterActor : ProdComExecutorActorBase<IWriteParametersResult>
{
    public ProdComParameterWriterActor() : base()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComWriteParametersMessage>(HandleWriteParameters);
    }

    private void Busy(IObserver<IWriteParametersResult> observer)
    {
        // A new instance for each Busy call, shared by the three handlers through their closures.
        CompositionProgress compositionProgress = new();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
            }
        });

        Receive<AdapterWriteParametersProgressMessage>(message =>
        {
            // Context.Sender identifies the reporting adapter, so each adapter's progress is
            // tracked separately.
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            WriteParametersResult writeParametersResult = new()
            {
                Progress = compositionProgress.Value,
                ParameterId = message.Value?.ParameterId,
                Error = message.Value?.Error,
            };
            observer.OnNext(writeParametersResult);
        });

        Receive<AdapterWriteParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Completions that leave the combined status unfinished are only recorded.
            if (compositionProgress.Status.IsFinished())
            {
                WriteParametersResult writeParametersResult = new()
                {
                    Progress = compositionProgress.Value,
                };
                observer.OnNext(writeParametersResult);
                // The parent receives the progress of the adapter whose completion finished the
                // composition, not the combined value sent to the observer.
                ProdComWriteParametersCompletedMessage prodComWriteParametersCompletedMessage = new(message.Progress);
                observer.OnCompleted();
                Context.Parent.Tell(prodComWriteParametersCompletedMessage);
            }
        });
    }

    private void HandleWriteParameters(ProdComWriteParametersMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            AdapterWriteParametersMessage adapterWriteParametersMessage = new(
                Self,
                message.PartnerId,
                message.ProductInformation,
                message.WriteParameterInputs);
            adapterActor.Tell(adapterWriteParametersMessage);
        }
    }
}
