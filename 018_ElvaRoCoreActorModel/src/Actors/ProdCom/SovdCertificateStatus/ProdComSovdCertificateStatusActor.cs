/*
 * Runs one certificate status request across a set of adapter actors and streams their results to
 * the caller's observer. The actor starts in Idle. A ProdComSovdCertificateStatusMessage switches
 * it to Busy and sends one adapter request per listed adapter, carrying the product information.
 * In Busy, a single CompositionProgress is shared by the three handlers and records each reply
 * against its sender. Values are passed to the observer as they arrive, and the observer and
 * parent are told once the progress reports errored or finished.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.ProdCom;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdCertificateStatus
{
    /// <summary>
    /// The ProfCom actor that composes the response from several adapter messages
    /// </summary>
    class ProdComSovdCertificateStatusActor : ProdComExecutorActorBase<ICertificateStatusResult>
    {
        public ProdComSovdCertificateStatusActor()
        {
            Become(() => Idle());
        }

        /// <summary>
        /// The base actor behavior
        /// </summary>
        private void Idle()
        {
            this.Receive<ProdComSovdCertificateStatusMessage>(message => ExecuteComposition(message));
        }

        /// <summary>
        /// Behaviour of the actor 
        /// - Check <see cref="CompositionProgress"/> to identify if all child actors are ready
        /// </summary>
        private void Busy(IObserver<ICertificateStatusResult> observer)
        {
            // Created once per Busy call and captured by the handlers below, so progress is
            // tracked per request rather than across the actor's lifetime.
            var progress = new CompositionProgress();
            // Handle adapter messages
            Receive<ErroredMessage>(message =>
            {
                progress.MarkAsErrored();
                // The observer and parent hear of the error only when the status reads Errored
                // after marking, not necessarily on every ErroredMessage received.
                if (progress.Status == ProgressStatus.Errored)
                {
                    observer.OnError(message.Exception);
                    Context.Parent.Tell(message, Self);
                }
            });

            Receive<AdapterSovdCertificateStatusProgressMessage>(message =>
            {
                progress.UpdateProgress(Context.Sender, message.Progress);

                // A progress update without a value still advances the tracked progress but is not
                // forwarded to the observer.
                if (message.Value != null)
                {
                    observer.OnNext(message.Value);
                }
            });

            Receive<AdapterSovdCertificateStatusCompletedMessage>(message =>
            {
                progress.UpdateProgress(Sender, message.Progress);

                if (progress.Status.IsFinished())
                {
                    observer.OnCompleted();
                    Context.Parent.Tell(new ProdComSovdCertificateStatusCompletedMessage(progress), Self);
                }
            });
        }

        /// <summary>
        /// Compose the message and changes actor state
        /// </summary>
        private void ExecuteComposition(ProdComSovdCertificateStatusMessage message)
        {
            Become(() => Busy(message.Observer));

            foreach (var actorRef in message.AdapterActors)
            {
                actorRef.Tell(
                    new AdapterSovdCertificateStatusMessage(Self, null, message.ProductInformation));
            }
        }
    }
}
