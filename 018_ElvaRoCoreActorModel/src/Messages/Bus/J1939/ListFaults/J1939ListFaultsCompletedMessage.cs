/*
 * Completion message for a J1939 fault listing, holding only the progress passed to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;

internal class J1939ListFaultsCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939ListFaultsCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
