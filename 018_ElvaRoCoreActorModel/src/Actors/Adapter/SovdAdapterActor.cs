/*
 * Connects a SOVD adapter, and the connect request is the only message accepted while not
 * connected. The request builds one connection-information entry from the chassis identifier and
 * the adapter's IP address and access URL. It then reports a progress tracker to the requester,
 * starts a child connector actor and switches to the base connecting behaviour.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter;

internal class SovdAdapterActor : AdapterActorBase<
    // Core
    ValueObjects.AdapterAggregate.Sovd.ISovdAdapter
>
{
    /// <summary>
    /// There is one tracker per actor instance, so every connect request on this actor reports this
    /// same object.
    /// </summary>
    private readonly Domain.SingleProgress singleProgress = new();

    public SovdAdapterActor(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {

    }

    protected override void NotConnected()
    {
        Receive<SovdAdapterConnectMessage>(Connecting);
    }

    private void Connecting(SovdAdapterConnectMessage message)
    {
        var connectionInformations = new SovdConnectionInformation(message.ChassisIdentifier, message.Adapter.IpAddress, message.Adapter.AccessUrl);

        Adapter = message.Adapter;

        // Let the initiator know what the progress tracker is
        message.ReplyTo.Tell(new AdapterConnectProgressMessage(singleProgress));

        // Try to connect to the sovd adapter
        var connectorActor = Context.CreateActor<Connect.SovdAdapterConnectorActor>();
        Become(() => Connecting(connectorActor, message.ReplyTo));
        connectorActor.Tell(new SovdAdapterConnectMessage(Adapter, [connectionInformations], Self, message.InternetConnectivity, message.ChassisIdentifier));
    }
}
