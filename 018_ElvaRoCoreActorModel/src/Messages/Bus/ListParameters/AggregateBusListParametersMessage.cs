using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    /// <summary>
    /// Message used to start child actors to list parameters related to assets.
    /// </summary>
    internal class AggregateBusListParametersMessage : MessageBase
    {
        public BusListParametersMessage Message { get; }

        /// <summary>
        /// Bus actors that the wrapped request is dispatched to; an empty list is accepted.
        /// </summary>
        public IReadOnlyList<IActorRef> BusActors { get; }

        public AggregateBusListParametersMessage(BusListParametersMessage message, IReadOnlyList<IActorRef> busActors)
        {
            ArgumentNullException.ThrowIfNull(message);
            ArgumentNullException.ThrowIfNull(busActors);

            Message = message;
            BusActors = busActors;
        }
    }
}
