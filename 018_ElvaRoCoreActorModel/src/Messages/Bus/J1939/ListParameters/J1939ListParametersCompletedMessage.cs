/*
 * Completion message for a J1939 parameter listing, holding only the progress passed to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;

internal class J1939ListParametersCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939ListParametersCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
