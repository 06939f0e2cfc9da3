/*
 * Reply to a PGN request, carrying the PGN, the responding source address, the received J1939
 * messages and a message state.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.J1939.Engine;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnResponseMessage : MessageBase
{
    #region Properties

    public IReadOnlyList<IJ1939Message> Response { get; }

    public J1939MessageState State { get; }

    public int Pgn { get; }

    public byte SourceAddress { get; }

    #endregion

    #region Constructors

    /// <summary>
    /// State falls back to the default value of J1939MessageState when omitted; the response list
    /// is kept as given and is not checked for null or emptiness.
    /// </summary>
    public J1939PgnResponseMessage(int pgn, IReadOnlyList<IJ1939Message> response, byte sourceAddress, J1939MessageState state = default)
    {
        Pgn = pgn;
        Response = response;
        SourceAddress = sourceAddress;
        State = state;
    }

    #endregion
}
