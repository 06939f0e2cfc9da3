/*
 * Runs one set-time request across a set of adapter actors and streams their results to the
 * caller's observer. In Idle, a ProdComSovdSetTimeMessage switches the actor to Busy and sends one
 * adapter request with the product information to each listed adapter. All Busy handlers update
 * one shared CompositionProgress keyed by the replying adapter. Non-null values are forwarded to
 * the observer, and an errored or finished status is reported to both the observer and the parent
 * actor.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetTime;
using ElvaRo.Core.ActorModel.Messages.ProdCom;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdSetTime
{
    /// <summary>
    /// The ProfCom actor that composes the response from several adapter messages
    /// </summary>
    class ProdComSovdTimeSetterActor : ProdComExecutorActorBase<ISetTimeResult>
    {
        public ProdComSovdTimeSetterActor()
        {
            Become(() => Idle());
        }

        /// <summary>
        /// The base actor behavior
        /// </summary>
        private void Idle()
        {
            this.Receive<ProdComSovdSetTimeMessage>(message => ExecuteComposition(message));
        }

        /// <summary>
        /// Behaviour of the actor 
        /// - Check <see cref="CompositionProgress"/> to identify if all child actors are ready
        /// </summary>
        private void Busy(IObserver<ISetTimeResult> observer)
        {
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

            Receive<AdapterSovdSetTimeProgressMessage>(message =>
            {
                progress.UpdateProgress(Context.Sender, message.Progress);

                if (message.Value != null)
                {
                    observer.OnNext(message.Value);
                }
            });

            Receive<AdapterSovdSetTimeCompletedMessage>(message =>
            {
                progress.UpdateProgress(Sender, message.Progress);

                // Every completed message re-checks the shared progress, so completion is
                // signalled only once the whole composition reports finished, not when the first
                // adapter completes.
                if (progress.Status.IsFinished())
                {
                    observer.OnCompleted();
                    Context.Parent.Tell(new ProdComSovdSetTimeCompletedMessage(progress), Self);
                }
            });
        }

        /// <summary>
        /// Compose the message and changes actor state
        /// </summary>
        private void ExecuteComposition(ProdComSovdSetTimeMessage message)
        {
            // Become replaces Idle's handlers from the next message on, so while Busy is in place
            // a further ProdComSovdSetTimeMessage is not handled by this actor.
            Become(() => Busy(message.Observer));

            foreach (var actorRef in message.AdapterActors)
            {
                actorRef.Tell(
                new AdapterSovdSetTimeMessage(Self, null, message.ProductInformation));
            }
        }
    }
}
