/*
 * Runs one force-CSR request across a set of adapter actors and streams their results to the
 * caller's observer. Idle waits for a ProdComSovdForceCsrMessage. That message switches the actor
 * to Busy and sends every listed adapter the same ECU list and product information. Busy's
 * handlers share one CompositionProgress, which records each adapter reply by sender. Progress
 * values go to the observer as they come, and an error or finished status ends the request with a
 * call to the observer and a message to the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdForceCsr;
using ElvaRo.Core.ActorModel.Messages.ProdCom;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdForceCsr
{
    /// <summary>
    /// The ProfCom actor that composes the response from several adapter messages
    /// </summary>
    class ProdComSovdForceCsrActor : ProdComExecutorActorBase<IForceCsrResult>
    {
        public ProdComSovdForceCsrActor()
        {
            Become(() => Idle());
        }

        /// <summary>
        /// The base actor behavior
        /// </summary>
        private void Idle()
        {
            this.Receive<ProdComSovdForceCsrMessage>(message => ExecuteComposition(message));
        }

        /// <summary>
        /// Behaviour of the actor 
        /// - Check <see cref="CompositionProgress"/> to identify if all child actors are ready
        /// </summary>
        private void Busy(IObserver<IForceCsrResult> observer)
        {
            // Local to this Busy call and shared by the closures below, so each request starts
            // from fresh progress.
            var progress = new CompositionProgress();
            // Handle adapter messages
            Receive<ErroredMessage>(message =>
            {
                progress.MarkAsErrored();
                if (progress.Status == ProgressStatus.Errored)
                {
                    observer.OnError(message.Exception);
                    Context.Parent.Tell(message, Self);
                }
            });

            Receive<AdapterSovdForceCsrProgressMessage>(message =>
            {
                progress.UpdateProgress(Context.Sender, message.Progress);

                if (message.Value != null)
                {
                    observer.OnNext(message.Value);
                }
            });

            Receive<AdapterSovdForceCsrCompletedMessage>(message =>
            {
                // Sender here and Context.Sender in the progress handler are the same reference,
                // so both reply kinds are recorded against the same adapter.
                progress.UpdateProgress(Sender, message.Progress);

                if (progress.Status.IsFinished())
                {
                    observer.OnCompleted();
                    Context.Parent.Tell(new ProdComSovdForceCsrCompletedMessage(progress), Self);
                }
            });
        }

        /// <summary>
        /// Compose the message and changes actor state
        /// </summary>
        private void ExecuteComposition(ProdComSovdForceCsrMessage message)
        {
            Become(() => Busy(message.Observer));

            // With an empty AdapterActors list nothing is sent, so no adapter reply will ever
            // drive the Busy handlers.
            foreach (var actorRef in message.AdapterActors)
            {
                actorRef.Tell(
                    new AdapterSovdForceCsrMessage(Self, null, message.Ecus, message.ProductInformation));
            }
        }
    }
}
