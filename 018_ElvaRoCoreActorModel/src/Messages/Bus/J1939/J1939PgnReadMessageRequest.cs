/*
 * Wraps a single PGN request with an optional reply target and a retry count that is 2 when not
 * given; the count is stored as given, so zero or negative values pass through unchanged.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnReadMessageRequest
{
    #region Properties

    public IActorRef? ReplyTo { get; }

    public J1939PgnMessage PgnMessage { get; }
    public int RetriesLeft { get; }

    #endregion

    #region Constructors

    public J1939PgnReadMessageRequest(J1939PgnMessage pgnMessage, IActorRef? replyTo, int retriesLeft = 2)
    {
        PgnMessage = pgnMessage;
        ReplyTo = replyTo;
        RetriesLeft = retriesLeft;
    }

    #endregion
}
