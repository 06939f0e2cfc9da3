/*
 * Request for one or more J1939 PGN reads that share a single reply target.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnRequestMessage : MessageBase
{
    #region Properties

    public IActorRef? ReplyTo { get; }

    public IReadOnlyList<J1939PgnMessage> Pgns { get; }

    #endregion

    #region Constructors

    /// <summary>
    /// The caller's list is stored by reference, not copied.
    /// </summary>
    public J1939PgnRequestMessage(IReadOnlyList<J1939PgnMessage> pgns, IActorRef replyTo)
    {
        Pgns = pgns;
        ReplyTo = replyTo;
    }

    /// <summary>
    /// Wraps the single PGN in a one-element list so handlers read Pgns the same way whichever
    /// constructor was used.
    /// </summary>
    public J1939PgnRequestMessage(J1939PgnMessage pgn, IActorRef replyTo)
    {
        Pgns = new List<J1939PgnMessage> { pgn };
        ReplyTo = replyTo;
    }

    #endregion
}
