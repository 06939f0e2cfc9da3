/*
 * Relays one control-parameters request to a set of adapter actors and streams their replies back
 * to the request's IObserver. The actor starts Idle. A ProdComControlParametersMessage switches it
 * to Busy, which captures the observer, and then each adapter is sent its own
 * AdapterControlParametersMessage. While Busy, adapter progress becomes OnNext results. Adapter
 * completion completes the observer and notifies the parent. An error fails the observer and is
 * forwarded to the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using System;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ControlParameters
{
    /// <summary>
    /// Performs the Control Parameter process.
    /// </summary>
    /// <seealso cref="UntypedActor" />
    internal class ProdComParameterControllerActor : ProdComExecutorActorBase<IControlParametersResult>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProdComParameterControllerActor"/> class.
        /// </summary>
        public ProdComParameterControllerActor()
        {
        }

        /// <summary>
        /// Called before the actor starts processing messages.
        /// </summary>
        protected override void PreStart()
        {
            // Installs the Idle handlers before the first message is taken from the mailbox, so
            // the first request is matched.
            Become(Idle);
        }

        #region States

        /// <summary>
        /// When doing nothing.
        /// </summary>
        private void Idle()
        {
            Receive<ProdComControlParametersMessage>(HandleControlParameters);
        }

        /// <summary>
        /// When in the middle of controlling parameters.
        /// </summary>
        private void Busy(IObserver<IControlParametersResult> observer)
        {
            // A new SingleProgress is created each time Busy is entered and captured by the
            // handlers below, so every request starts its progress afresh.
            var singleProgress = new SingleProgress();
            Receive<ErroredMessage>(message =>
                                    {
                                        singleProgress.MarkAsErrored();
                                        // The observer is failed and the error passed up only if
                                        // the progress reports Errored after the mark. The parent
                                        // receives the same ErroredMessage unchanged.
                                        if (singleProgress.Status == ProgressStatus.Errored)
                                        {
                                            observer.OnError(message.Exception);
                                            Context.Parent.Tell(message);
                                        }
                                    });
            Receive<AdapterControlParametersProgressMessage>(
                message =>
                {
                    singleProgress.UpdateProgress(message.Progress.Value);
                    // Value may be null, in which case the result carries only the progress and
                    // leaves the id, current value and error null.
                    var result = new ControlParametersResult
                    { 
                        Progress = singleProgress.Value,
                        InputOutputId = message.Value?.InputOutputId,
                        CurrentValue = message.Value?.CurrentValue,
                        Error = message.Value?.Error
                    };
                    observer.OnNext(result);
                });

            Receive<AdapterControlParametersCompletedMessage>(
                message =>
                {
                    singleProgress.MarkAsCompleted();
                    var result = new ControlParametersResult
                    {
                        Progress = singleProgress.Value
                    };
                    observer.OnNext(result);
                    // The parent's completion message carries the adapter's own progress, not the
                    // local SingleProgress. The observer is completed before the parent is told.
                    var prodComMessage = new ProdComControlParametersCompletedMessage(message.Progress);
                    observer.OnCompleted();
                    Context.Parent.Tell(prodComMessage);
                });
        }

        #endregion

        /// <summary>
        /// Handles the control parameters message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void HandleControlParameters(ProdComControlParametersMessage message)
        {
            // update state.
            Become(() => Busy(message.Observer));
           
            foreach (var adapterActor in message.AdapterActors)
            {
                // Each adapter gets its own message, with Self as the address for its progress,
                // completion and error replies, which the Busy handlers then match.
                var actorMessage = new AdapterControlParametersMessage(
                        Self, 
                        message.PartnerId,
                        message.ProductInformation,
                        message.ControlParameterInputs);
                adapterActor.Tell(actorMessage);
            }
        }
    }
}
