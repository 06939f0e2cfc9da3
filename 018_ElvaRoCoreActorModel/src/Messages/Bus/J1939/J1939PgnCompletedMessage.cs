/*
 * Completion message for a J1939 PGN request, holding only the progress passed to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939;

internal class J1939PgnCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939PgnCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
