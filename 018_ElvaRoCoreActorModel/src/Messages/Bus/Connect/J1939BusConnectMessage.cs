/*
 * Connect request for a J1939 bus. It relies on the adapter base to reject a null adapter,
 * connection information or reply target, and hard-codes HasDoipCapability to false.
 */
using System.Reactive.Linq;
using Akka.Actor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class J1939BusConnectMessage : BusConnectAdapterMessageBase<IJ1939ConnectionInformation>
    {
        // Komposition
        public J1939BusConnectMessage(
            IAdapter adapter, 
            IJ1939ConnectionInformation connectionInformation, 
            IActorRef replyTo
            ) : base(adapter, connectionInformation, false, replyTo)
        {
        }
    }
}
