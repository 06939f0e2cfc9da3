/*
 * Connect request for a J1587 bus. It reuses the adapter base's null checks on the adapter, the
 * connection information and the reply target, and always passes false for HasDoipCapability.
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
    internal class J1587BusConnectMessage : BusConnectAdapterMessageBase<IJ1587ConnectionInformation>
    {
        // Komposition
        public J1587BusConnectMessage(
            IAdapter adapter,
            IJ1587ConnectionInformation connectionInformation,
            IActorRef replyTo
            ) : base(adapter, connectionInformation, false, replyTo)
        {
        }
    }
}
