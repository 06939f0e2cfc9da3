/*
 * Request naming the connection informations to build bus connection actors for and the reply
 * target; the list has the same type as SelectConnectionCompletedMessage.SelectedConnections.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class CreateBusConnectionActorsMessage : MessageBase
{
    public CreateBusConnectionActorsMessage(IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo)
    {
        ConnectionInformations = connectionInformations;
        ReplyTo = replyTo;
    }

    public IReadOnlyList<IConnectionInformation> ConnectionInformations { get; }
    public IActorRef ReplyTo { get; }
}
