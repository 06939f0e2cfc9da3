/*
 * Completion reply for a bus connect. On top of the CompletedMessage base it carries the
 * connection information the connect used and the reference of the bus actor, and neither is
 * checked for null.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class BusConnectCompletedMessageBase<TConnectionInformation> : CompletedMessage
        where TConnectionInformation : IConnectionInformation
    {
        public BusConnectCompletedMessageBase(
            TConnectionInformation connectionInformation,
            Interfaces.IProgress progress,
            IActorRef busActor
            ) : base(progress)
        {
            ConnectionInformation = connectionInformation;
            BusActor = busActor;
        }
        
        public TConnectionInformation ConnectionInformation { get; }
        public IActorRef BusActor { get; }
    }
}
