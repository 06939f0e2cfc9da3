/*
 * Reads a product's power state by asking every bus that speaks a supported protocol and merging
 * their answers. In Idle, a request is filtered down to the bus actors for those protocols. If
 * none match, an error goes back at once; otherwise a CompositionProgress sized to the bus count
 * is built, the actor switches to Busy and every matching bus is asked. In Busy, each bus progress
 * message is forwarded as combined progress, and any power state it carries is folded into one
 * ranked value. The first completion sends the merged result to the requester and parent and
 * cancels the remaining buses; an isFinished flag then drops every later message.
 */
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ReadProductPowerState
{
    internal class AdapterProductPowerStateReaderActor : ProdComActorBase
    {
        public AdapterProductPowerStateReaderActor()
        {
            // Starting in Idle means only a read request is handled until a run begins.
            Become(Idle);
        }

        private void Idle()
        {
            Receive<AdapterReadProductPowerStateMessage>(AdapterReadProductPowerStateMessageHandler);
        }

        /// <summary>
        /// isFinished and powerState are locals captured by the handlers, so the three handlers
        /// share them for this Busy run only, and each new Busy run starts them fresh.
        /// </summary>
        private void Busy(CompositionProgress compositionProgress, IActorRef replyTo)
        {
            bool isFinished = false;
            ProductPowerState? powerState = null;
            
            Receive<ErroredMessage>(message =>
            {
                // Late messages from buses still running after the run has ended are ignored, so
                // the requester is never told twice.
                if (isFinished)
                    return;
                
                // The failing bus's progress is recorded first, so the combined status checked
                // next already includes it.
                compositionProgress.UpdateProgress(Sender, message.Progress);

                if (compositionProgress.Status == Interfaces.ProgressStatus.Errored)
                {
                    // this error indicates that the process could not be finished because of a real error,
                    // otherwise the process is already finished
                    var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);

                    replyTo.Tell(erroredMessage);
                    Context.Parent.Tell(erroredMessage);

                    // The flag is set only when the combined status is Errored, so any other error
                    // lets the remaining buses keep reporting.
                    isFinished = true;
                }
            });

            Receive<BusReadProductPowerStateProgressMessage>(message =>
            {
                if (isFinished)
                    return;
                
                compositionProgress.UpdateProgress(Sender, message.Progress);

                // send the progress up
                replyTo.Tell(new AdapterReadProductPowerStateProgressMessage(compositionProgress));
                
                // Each report is merged into the running value. For example, Off followed by On
                // gives On, and a later Unknown (rank 0) against On keeps On.
                powerState = SelectValidProductPowerState(powerState, message.Value?.ProductPowerState);
            });

            Receive<BusReadProductPowerStateCompletedMessage>(message =>
            {
                if (isFinished)
                    return;
                // The flag is set as soon as any bus completes, so completions from the other
                // buses are dropped.
                isFinished = true;
                
                compositionProgress.UpdateProgress(Sender, message.Progress);
                // The progress is marked completed before Value is read below, so the result
                // carries the finished progress.
                compositionProgress.MarkAsCompleted();

                var powerStateResult = new ProductPowerStateResult
                {
                    ProductPowerState = powerState,
                    Progress = compositionProgress.Value,
                };
                
                // The merged power state travels on a progress message, and the completed message
                // that follows carries only the progress.
                replyTo.Tell(new AdapterReadProductPowerStateProgressMessage(compositionProgress, powerStateResult));
                var completedMessage = new AdapterReadProductPowerStateCompletedMessage(compositionProgress);
                replyTo.Tell(
                    completedMessage
                );
                Context.Parent.Tell(
                    completedMessage
                );

                // stop all other bus actors
                foreach (var actorRef in compositionProgress.GetChildrenActors().Except(new[] { Sender}).ToList() /* create a copy of list so removing the data won't effect it */)
                {
                    // The completing bus is excluded because it is already done; every other child
                    // bus is cancelled.
                    actorRef.Tell(new CancelMessage());
                }
            });
        }

        /// <summary>
        /// A null on either side keeps the other value; otherwise the higher rank wins and ties
        /// keep the new value, e.g. Off (1) against On (2) gives On.
        /// </summary>
        private static ProductPowerState? SelectValidProductPowerState(ProductPowerState? currentProductPowerState, ProductPowerState? newProductPowerState)
        {
            if (!newProductPowerState.HasValue)
                return currentProductPowerState;
            
            if (!currentProductPowerState.HasValue)
                return newProductPowerState;
            
            var current = currentProductPowerState.Value;
            var newValue = newProductPowerState.Value;
            
            // When both ranks are equal the comparison is false, so, for example, a current
            // Unknown against a new NotAvailable returns NotAvailable.
            return PowerStateValues[current] > PowerStateValues[newValue] ? current : newValue;
        }

        /// <summary>
        /// Bus actors whose key has a protocol outside this list are never asked.
        /// </summary>
        private static readonly IReadOnlyList<ProtocolType> SupportedProtocols = new List<ProtocolType>
        {
            ProtocolType.Iso15765,
            ProtocolType.Sovd,
            ProtocolType.J1939,
            ProtocolType.J1587
        };

        /// <summary>
        /// Ranking for combining results across buses: On outweighs Off, which outweighs
        /// Unknown and NotAvailable.
        /// </summary>
        private static readonly IReadOnlyDictionary<ProductPowerState, byte> PowerStateValues = new Dictionary<ProductPowerState, byte>
        {
            { ProductPowerState.Unknown, 0 },
            { ProductPowerState.Off, 1 },
            { ProductPowerState.On, 2 },
            { ProductPowerState.NotAvailable, 0 }
        };

        private void AdapterReadProductPowerStateMessageHandler(AdapterReadProductPowerStateMessage message)
        {
            // filter the supported protocols
            var supportedBusActors = message.BusActors?.Where(busActor => SupportedProtocols.Contains(busActor.Key.ProtocolType));
            
            // if none found, return a error instead of waiting for a timeout
            if (supportedBusActors.IsNullOrEmpty())
            {
                // EmptyProgress is used because no bus has reported. Become is never reached on
                // this path, so the actor stays Idle.
                var erroredMessage = new ErroredMessage(new SupportedProtocolsNotFoundException(SupportedProtocols), EmptyProgress.Instance);
                
                message.ReplyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
                return;
            }
            
            
            // The count of filtered buses sizes the progress; for example, 3 supported buses out
            // of 5 give a composition of 3.
            var compositionProgress = new CompositionProgress(supportedBusActors?.Count());
            // Become replaces the Idle handlers, so a new read request is not handled by Busy
            // while this run is active.
            Become(() => Busy(compositionProgress, message.ReplyTo));
            
            // trigger each bus because the information cannot be found in a single address space
            supportedBusActors.ForEach(busActor =>
            {
                // Self is passed as the reply address, so each bus answers this actor and Sender
                // identifies that bus's share of the progress.
                var busMessage = new BusReadProductPowerStateMessage(Context.Self);
                busActor.Value.Tell(busMessage);
            });
        }
    }
}
