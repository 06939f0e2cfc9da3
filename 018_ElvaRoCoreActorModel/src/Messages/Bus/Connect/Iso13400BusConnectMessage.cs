/*
 * Connect request for an Iso13400 bus, holding the adapter, the Iso13400 connection information
 * and the reply target. It derives from MessageBase directly rather than from
 * BusConnectMessageBase. As a result none of the three values is checked for null, and no
 * HasDoipCapability flag is carried.
 */
using System.Reactive.Linq;
using Akka.Actor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;
using ElvaRo.ApciPlusWrapper.Domain;


namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class Iso13400BusConnectMessage : MessageBase
    {
        // Komposition
        public Iso13400BusConnectMessage(
            IAdapter adapter,
            IIso13400ConnectionInformation connectionInformation,
            IActorRef replyTo
            ) 
        {
            Adapter = adapter;
            ConnectionInformation = connectionInformation;
            ReplyTo = replyTo;
        }

        public IAdapter Adapter { get; }
        public IIso13400ConnectionInformation ConnectionInformation { get; }
        public IActorRef ReplyTo { get; }
    }
}
