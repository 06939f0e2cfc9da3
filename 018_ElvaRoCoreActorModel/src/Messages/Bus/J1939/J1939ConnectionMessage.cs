/*
 * Wraps a J1939 connection with an optional reply target; a null connection throws
 * ArgumentNullException, while ReplyTo may be null.
 */
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939ConnectionMessage : MessageBase
{
    #region Properties

    public IActorRef? ReplyTo { get; }
    public IConnection Connection { get; }

    #endregion

    #region Constructors

    public J1939ConnectionMessage(IConnection connection, IActorRef? replyTo)
    {
        ArgumentNullException.ThrowIfNull(connection, nameof(connection));
        Connection = connection;
        ReplyTo = replyTo;
    }

    #endregion
}
