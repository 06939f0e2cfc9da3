/*
 * Adds an adapter and a HasDoipCapability flag to the bus-connect request base. The base first
 * rejects null connection information or a null reply target, and this constructor then rejects a
 * null adapter.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class BusConnectAdapterMessageBase<TConnectionInformation> : BusConnectMessageBase<TConnectionInformation>
        where TConnectionInformation : IConnectionInformation
    {
        public BusConnectAdapterMessageBase(
            IAdapter adapter,
            TConnectionInformation connectionInformation,
            bool hasDoipCapability,
            IActorRef replyTo
            ) : base(connectionInformation, replyTo)
        {
            ArgumentNullException.ThrowIfNull(adapter, nameof(adapter));

            Adapter = adapter;
            // Stored without any check. The J1587 and J1939 subclasses always pass false here.
            HasDoipCapability = hasDoipCapability;
        }

        public IAdapter Adapter { get; }
        public bool HasDoipCapability { get; }
    }
}
