/*
 * Describes one J1939 parameter group request: source address, PGN, priority and timeout, plus
 * flags for acknowledgement and for stopping after the first response, both off unless set.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnMessage : MessageBase
{
    #region Properties

    public byte SourceAddress { get; }

    public int Pgn { get; }

    public byte Priority { get; }

    public TimeSpan Timeout { get; }

    public bool ShouldAcknowledge { get; }

    public bool ShouldStopAfterFirstResponse { get; }

    #endregion

    #region Constructors

    public J1939PgnMessage(byte sourceAddress, int pgn, byte priority, TimeSpan timeout, bool shouldAcknowledge = false, bool shouldStopAfterFirstResponse = false)
    {
        SourceAddress = sourceAddress;
        Pgn = pgn;
        Priority = priority;
        Timeout = timeout;
        ShouldAcknowledge = shouldAcknowledge;
        // The property starts false, so combining with OR leaves it equal to
        // shouldStopAfterFirstResponse.
        ShouldStopAfterFirstResponse |= shouldStopAfterFirstResponse;
    }

    #endregion
}
