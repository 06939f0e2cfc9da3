/*
 * Completion message for J1939 product identification, holding only the progress passed to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.IdentifyProduct;

internal class J1939IdentifyProductCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939IdentifyProductCompletedMessage(IProgress progress) 
        : base(progress)
    {
    }

    #endregion
}
