/*
 * Signals that a node reset has finished and passes its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;

internal class ProdComResetNodeCompletedMessage : CompletedMessage
{
    public ProdComResetNodeCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
