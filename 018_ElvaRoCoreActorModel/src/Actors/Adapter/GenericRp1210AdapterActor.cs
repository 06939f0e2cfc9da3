/*
 * Handles the connection of a generic RP1210 adapter. While not connected, it accepts only a
 * connect message: it maps the core adapter to the ApciPlus type, pairs the two in a wrapper, and
 * passes the connect work to a child connector actor while switching to the base connecting
 * behaviour. Any other message gets an InvalidStateMessage reply. A failure during setup becomes
 * an ErroredMessage sent to the requester.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain.Adapter;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter;

internal class GenericRp1210AdapterActor : Rp1210AdapterActorBase<
    // Domain
    IGenericRp1210AdapterWrapper,
    // Core
    ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter,
    //  ApciPlus Wrapper
    ApciPlusWrapper.Domain.IGenericRp1210Adapter>
{
    public GenericRp1210AdapterActor(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {

    }

    protected override void NotConnected()
    {
        Receive<GenericRp1210AdapterConnectMessage>(Connecting);

        // This handler is registered after the connect handler, so it catches every other
        // IMessage, because Akka uses the first Receive that matches.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, nameof(NotConnected), $"Adapter is NOT connected. {message.GetType().Name}"));
        });
    }

    private void Connecting(GenericRp1210AdapterConnectMessage message)
    {
        try
        {
            var apciPlusAdapter = MapperService.Map<ApciPlusWrapper.Domain.IGenericRp1210Adapter>(message.Adapter);
            Adapter = new GenericRp1210AdapterWrapper(message.Adapter, apciPlusAdapter);

            var connectorActor = Context.CreateActor<Connect.GenericRp1210AdapterConnectorActor>();
            Become(() => Connecting(connectorActor, message.ReplyTo));

            // Self is the reply target, so the connector answers this actor, and the Become
            // closure keeps the original ReplyTo.
            connectorActor.Tell(new GenericRp1210AdapterConnectMessage(Adapter, message.ConnectionInformations, Self, message.InternetConnectivity));
        }
        catch (Exception ex)
        {
            var prodComException = MapperService.Map<Core.Exceptions.ProdComException>(ex);
            var progress = new Domain.SingleProgress();
            progress.MarkAsErrored();

            message.ReplyTo.Tell(new ErroredMessage(prodComException, progress));
        }
    }
}
