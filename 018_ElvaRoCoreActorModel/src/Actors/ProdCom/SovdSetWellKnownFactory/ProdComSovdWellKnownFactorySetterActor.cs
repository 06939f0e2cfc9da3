/*
 * Runs one well-known-factory request across a set of adapter actors and streams their results to
 * the caller's observer. Idle accepts a ProdComSovdSetWellKnownFactoryMessage. It switches the
 * actor to Busy and sends each listed adapter the configured URL together with the product
 * information. Busy's three handlers share one CompositionProgress, which records every adapter
 * reply by sender. Non-null values reach the observer immediately, while an errored or finished
 * status triggers the final observer call and a report to the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Messages.ProdCom;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdSetWellKnownFactory
{
    /// <summary>
    /// The ProfCom actor that composes the response from several adapter messages
    /// </summary>
    class ProdComSovdWellKnownFactorySetterActor : ProdComExecutorActorBase<ISetWellKnownFactoryResult>
    {
        public ProdComSovdWellKnownFactorySetterActor()
        {
            Become(() => Idle());
        }

        /// <summary>
        /// The base actor behavior
        /// </summary>
        private void Idle()
        {
            this.Receive<ProdComSovdSetWellKnownFactoryMessage>(message => ExecuteComposition(message));
        }

        /// <summary>
        /// Behaviour of the actor 
        /// - Check <see cref="CompositionProgress"/> to identify if all child actors are ready
        /// </summary>
        private void Busy(IObserver<ISetWellKnownFactoryResult> observer)
        {
            // Created anew each time Busy is entered and captured by the handlers, so it holds
            // state for this request only.
            var progress = new CompositionProgress();
            // Handle adapter messages
            Receive<ErroredMessage>(message =>
            {
                // Marking first ensures the status check below already reflects this error.
                progress.MarkAsErrored();
                if (progress.Status == ProgressStatus.Errored)
                {
                    observer.OnError(message.Exception);
                    Context.Parent.Tell(message, Self);
                }
            });

            Receive<AdapterSovdSetWellKnownFactoryProgressMessage>(message =>
            {
                // The sender reference identifies which adapter this progress belongs to, and the
                // same reference is used for its completed message.
                progress.UpdateProgress(Context.Sender, message.Progress);

                if (message.Value != null)
                {
                    observer.OnNext(message.Value);
                }
            });

            Receive<AdapterSovdSetWellKnownFactoryCompletedMessage>(message =>
            {
                progress.UpdateProgress(Sender, message.Progress);

                if (progress.Status.IsFinished())
                {
                    observer.OnCompleted();
                    Context.Parent.Tell(new ProdComSovdSetWellKnownFactoryCompletedMessage(progress), Self);
                }
            });
        }

        /// <summary>
        /// Compose the message and changes actor state
        /// </summary>
        private void ExecuteComposition(ProdComSovdSetWellKnownFactoryMessage message)
        {
            Become(() => Busy(message.Observer));

            // Each adapter receives the same URL and product information, with Self as the actor
            // its replies should reach.
            foreach (var actorRef in message.AdapterActors)
            {
                actorRef.Tell(
                new AdapterSovdSetWellKnownFactoryMessage(Self, null, message.WellKnownConfigUrl, message.ProductInformation));
            }
        }
    }
}
