/*
 * Progress form of the PGN response: the same PGN, source address, received messages and state,
 * plus the progress handed to the non-generic progress base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.J1939.Engine;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnResponseProgressMessage : ProgressMessageBase
{
    #region Properties

    public IReadOnlyList<IJ1939Message> Response { get; }

    public J1939MessageState State { get; }

    public int Pgn { get; }

    public byte SourceAddress { get; }

    #endregion

    #region Constructors

    /// <summary>
    /// Omitting state leaves the default value of J1939MessageState.
    /// </summary>
    public J1939PgnResponseProgressMessage(int pgn, IReadOnlyList<IJ1939Message> response, byte sourceAddress, IProgress progress, J1939MessageState state = default)
        : base(progress)
    {
        Pgn = pgn;
        Response = response;
        SourceAddress = sourceAddress;
        State = state;
    }

    #endregion
}
