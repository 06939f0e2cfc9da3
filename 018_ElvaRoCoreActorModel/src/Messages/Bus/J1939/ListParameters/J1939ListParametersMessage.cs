/*
 * Request to list parameters on a J1939 bus: the connection, the actor to reply to, the messenger
 * coordinator actor and the list of parameter inputs to read.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;

internal class J1939ListParametersMessage : MessageBase
{
    #region Constructors

    public J1939ListParametersMessage(IConnection connection, 
        IActorRef replyTo, 
        IActorRef messengerCoordinatorActor, 
        IReadOnlyList<IListParameterInput> listParameterInputs)
    {
        Connection = connection;
        ReplyTo = replyTo;
        MessengerCoordinatorActor = messengerCoordinatorActor;
        // Unlike the node and fault requests, the input list has no default and must be passed,
        // though null is not rejected.
        ListParameterInputs = listParameterInputs;
    }

    #endregion

    #region Properties

    public IConnection Connection { get; }

    public IActorRef ReplyTo { get; }
    public IActorRef MessengerCoordinatorActor { get; }
    public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

    #endregion
}
