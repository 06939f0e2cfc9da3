/*
 * Error message for a failed PGN readout: the exception and optional progress go to
 * ErroredMessage, and an optional actor to reply to is kept here.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnReadoutErroredMessage : ErroredMessage
{
    #region Properties

    public IActorRef? ReplyTo { get; }

    #endregion

    #region Constructors

    public J1939PgnReadoutErroredMessage(ExceptionBase exception, IProgress? progress = null, IActorRef? replyTo = null)
        : base(exception, progress)
    {
        ReplyTo = replyTo;
    }

    #endregion
}
