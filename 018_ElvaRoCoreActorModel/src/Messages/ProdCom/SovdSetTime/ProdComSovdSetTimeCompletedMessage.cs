/*
 * Signals that a SOVD set-time operation has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;

internal class ProdComSovdSetTimeCompletedMessage : CompletedMessage
{
    public ProdComSovdSetTimeCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
