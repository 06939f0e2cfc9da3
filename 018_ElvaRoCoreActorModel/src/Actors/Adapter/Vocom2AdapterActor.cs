/*
 * Connects a Vocom2 adapter by mapping the core adapter to the ApciPlus IVocom2V3 type and
 * wrapping both. It then delegates to a child connector actor while switching to the base
 * connecting behaviour. Other messages received while not connected get an InvalidStateMessage
 * reply.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain.Adapter;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter;

internal class Vocom2AdapterActor : Rp1210AdapterActorBase<
    // Domain
    IVocom2AdapterWrapper,
    // Core
    ValueObjects.AdapterAggregate.Vocom2.IVocom2Adapter,
    // ApciPlus Wrapper
    ApciPlusWrapper.Domain.IVocom2V3
>
{
    public Vocom2AdapterActor(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {

    }


    protected override void NotConnected()
    {
        Receive<Vocom2AdapterConnectMessage>(Connecting);

        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, nameof(NotConnected), $"Adapter is NOT connected. {message.GetType().Name}"));
        });
    }
    /// <summary>
    /// Overrides the base capability check to report DoIP support for every Vocom2 adapter.
    /// </summary>
    protected override bool HasAdapterDoipCapability() => true;
    private void Connecting(Vocom2AdapterConnectMessage message)
    {
        // There is no try/catch here, so a mapping exception leaves the handler and goes to Akka
        // supervision instead of producing an ErroredMessage reply.
        var apciPlusAdapter = MapperService.Map<ApciPlusWrapper.Domain.IVocom2V3>(message.Adapter);
        Adapter = new Vocom2AdapterWrapper(message.Adapter, apciPlusAdapter);

        var connectorActor = Context.CreateActor<Connect.Vocom2AdapterConnectorActor>();
        Become(() => Connecting(connectorActor, message.ReplyTo));

        connectorActor.Tell(new Vocom2AdapterConnectMessage(Adapter, message.ConnectionInformations, Self, message.InternetConnectivity));
    }
}
