/*
 * Resets nodes through every bus actor whose protocol is SOVD or ISO 15765 and reports combined
 * progress. A request switches the actor to Busy, sends an initial empty progress and filters the
 * buses. If none match, an error goes to the requester and the parent; otherwise a
 * CompositionProgress held in a field is sized to the bus count and each bus gets the reset type
 * and node ids. In Busy, bus progress is forwarded with the bus's own error. Completions either
 * report overall completion or forward progress, and an error marks the whole composition errored.
 */
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;
using ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ResetNode
{
    internal class AdapterNodeResetterActor : ProdComActorBase
    {
        /// <summary>
        /// This is a field because the Busy handlers read it; it is assigned only once supported
        /// buses have been found.
        /// </summary>
        private CompositionProgress? compositionProgress;

        public AdapterNodeResetterActor()
        {
            Become(Idle);
        }

        private void Idle()
        {
            Receive<AdapterResetNodeMessage>(AdapterResetNodeMessageHandler);
        }

        private void Busy(IActorRef replyTo)
        {
            Receive<ErroredMessage>(message =>
            {
                // A single bus error marks the whole composition errored, and the status check
                // below then decides whether to forward it.
                compositionProgress.MarkAsErrored();
                
                if (compositionProgress.Status == Interfaces.ProgressStatus.Errored)
                {
                    var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
                    replyTo.Tell(erroredMessage);
                    Context.Parent.Tell(erroredMessage);
                }
                
            });
            
            
            Receive<BusResetNodeProgressMessage>(message =>
            {
                compositionProgress.UpdateProgress(Sender, message.Progress);
                
                // The bus's error is passed along with the combined progress, so a per-bus failure
                // reaches the requester without ending the run.
                replyTo.Tell(new AdapterResetNodeProgressMessage(compositionProgress, message.Error));
            });
            
            Receive<BusResetNodeCompletedMessage>(message =>
            {
                compositionProgress.UpdateProgress(Sender, message.Progress);

                // With two buses, the first completion still leaves the status unfinished and is
                // sent as progress; the completion that finishes the status sends the completed
                // message.
                if (compositionProgress.Status.IsFinished())
                {
                    var adapterCompletedMessage = new AdapterResetNodeCompletedMessage(compositionProgress);
                    
                    replyTo.Tell(adapterCompletedMessage);
                    Context.Parent.Tell(adapterCompletedMessage);
                }
                else
                {
                    replyTo.Tell(new AdapterResetNodeProgressMessage(compositionProgress, null));
                }
            });
        }

        private static readonly List<ProtocolType> supportedProtocols = new List<ProtocolType> { ProtocolType.Sovd, ProtocolType.Iso15765};

        private void AdapterResetNodeMessageHandler(AdapterResetNodeMessage message)
        {
            Become(() => Busy(message.ReplyTo));

            // The empty initial progress tells the requester the reset has started before any bus
            // replies.
            message.ReplyTo.Tell(new AdapterResetNodeProgressMessage(EmptyProgress.Instance, error: null));
            
            var busAdaptersWithProtocol = message.BusActors
                    .Where(ba => supportedProtocols.Contains(ba.Key.ProtocolType))
                    .ToList();
            
            if (!busAdaptersWithProtocol.Any())
            {
                // A fresh SingleProgress marked errored gives the error message a failed progress
                // to carry.
                var progress = new SingleProgress();
                progress.MarkAsErrored();
                
                var erroredMessage = new ErroredMessage(new SupportedProtocolsNotFoundException(supportedProtocols), progress);
                
                message.ReplyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
                return;
            }

            
            // For example, a request with one SOVD and one ISO 15765 bus builds a composition of
            // 2.
            compositionProgress = new CompositionProgress(busAdaptersWithProtocol.Count);
            
            foreach (var busActorWithProtocol in busAdaptersWithProtocol)
            {
                // Every bus gets the same reset type and node ids, with Self as the reply address
                // so progress comes back here.
                var busResetNodeMessage = new BusResetNodeMessage(Self, message.ResetType , message.NodeIds);
               
                busActorWithProtocol.Value.Tell(busResetNodeMessage);
            }
        }
    }
}
