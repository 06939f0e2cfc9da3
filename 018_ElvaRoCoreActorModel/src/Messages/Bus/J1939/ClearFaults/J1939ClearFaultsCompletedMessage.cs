/*
 * Completion message for a J1939 fault clearing run, holding only the progress passed to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ClearFaults;

internal class J1939ClearFaultsCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939ClearFaultsCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
