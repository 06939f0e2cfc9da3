/*
 * Connect request for an Iso15765 CAN bus. All checks and storage come from
 * BusConnectAdapterMessageBase, so the adapter, the connection information and replyTo must be
 * non-null, and the caller chooses the HasDoipCapability value.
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
    internal class Iso15765BusConnectMessage : BusConnectAdapterMessageBase<IIso15765CanConnectionInformation>
    {
        // Komposition
        public Iso15765BusConnectMessage(
            IAdapter adapter,
            IIso15765CanConnectionInformation connectionInformation,
            bool hasDoipCapability,
            IActorRef replyTo
            ) : base(adapter, connectionInformation, hasDoipCapability, replyTo)
        {
        }
    }
}
