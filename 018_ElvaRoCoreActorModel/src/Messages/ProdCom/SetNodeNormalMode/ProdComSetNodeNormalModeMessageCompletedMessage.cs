/*
 * Signals that the normal-mode operation has finished and passes its progress object to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;

internal class ProdComSetNodeNormalModeMessageCompletedMessage : CompletedMessage
{
    public ProdComSetNodeNormalModeMessageCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
