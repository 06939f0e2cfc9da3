/*
 * Completion reply for a CAN bus connect. Besides the base's connection information and bus actor,
 * it carries the opened IConnection and the HasDoipCapability flag.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using Progress = ElvaRo.Core.ActorModel.Interfaces.IProgress;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class CanBusConnectCompletedMessage : BusConnectCompletedMessageBase<IConnectionInformation>
    {
        public CanBusConnectCompletedMessage(
            IConnectionInformation connectionInformation,
            Progress progress,
            IActorRef busActor,
            IConnection connection
            , bool hasDoipCapability = false
            ) : base(connectionInformation, progress, busActor)
        {
            Connection = connection;
            HasDoipCapability = hasDoipCapability;
        }

        public IConnection Connection { get; }
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so a receiver can change it
        /// after construction. It is false unless the caller passes true.
        /// </summary>
        public bool HasDoipCapability { get; set; }

    }
}
