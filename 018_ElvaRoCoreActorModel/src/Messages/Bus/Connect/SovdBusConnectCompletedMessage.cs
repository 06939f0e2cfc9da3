/*
 * Completion reply for a Sovd bus connect. On top of the base's connection information and bus
 * actor, it carries the ISovdConnection that was opened, stored without a null check.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using Progress = ElvaRo.Core.ActorModel.Interfaces.IProgress;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class SovdBusConnectCompletedMessage : BusConnectCompletedMessageBase<ISovdConnectionInformation>
    {
        public SovdBusConnectCompletedMessage(
            ISovdConnectionInformation connectionInformation,
            Progress progress,
            IActorRef busActor,
            ISovdConnection sovdConnection
            ) : base(connectionInformation, progress, busActor)
        {
            SovdConnection = sovdConnection;
        }

        public ISovdConnection SovdConnection { get; }
    }
}
