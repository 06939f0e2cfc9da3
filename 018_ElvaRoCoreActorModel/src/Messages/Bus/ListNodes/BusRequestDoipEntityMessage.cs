/*
 * Request message carrying an adapter, the DoIP entity request properties and the actor to answer.
 * The alias at the top binds IDoipEntityRequestProperties to the Vocom2 value object type.
 */
using IDoipEntityRequestProperties = ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.IDoipEntityRequestProperties;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusRequestDoipEntityMessage : MessageBase
    {
        public IAdapter Adapter { get; }

        public IDoipEntityRequestProperties Properties { get; }

        public IActorRef ReplyTo { get; set; }

        /// <summary>
        /// No argument is null-checked. ReplyTo has a public setter, so it can be replaced after
        /// construction.
        /// </summary>
        public BusRequestDoipEntityMessage(IAdapter adapter, IDoipEntityRequestProperties properties, IActorRef replyTo)
        {
            Adapter = adapter;
            Properties = properties;
            ReplyTo = replyTo;
        }
    }
}
