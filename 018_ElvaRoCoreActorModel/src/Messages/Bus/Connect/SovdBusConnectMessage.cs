using Akka.Actor;
using SovdConnection;
using ElvaRo.Core.Convert_Logic;
using ElvaRo.Core.Enumerations.ConcurrentQ;
using ElvaRo.Core.Faults.Fault;
using ElvaRo.Core.Interop;
using ElvaRo.Core.Interop.DriverInteraction;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using SovdConnection.Mapping;
using ElvaRo.Core.ActorModel.Messages.NodeActor.NodeConnections;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    /// <summary>
    /// Service-oriented connect request that needs no adapter. Null checks come from the base.
    /// </summary>
    internal class SovdBusConnectMessage : BusConnectMessageBase<ISovdConnectionInformation>
    {
        //Composition
        public SovdBusConnectMessage(
            ISovdConnectionInformation connectionInformation,
            IActorRef replyTo
            ) : base(connectionInformation, replyTo)
        {
        }
    }
}
