/*
 * Signals that a forced CSR operation has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;

internal class ProdComSovdForceCsrCompletedMessage : CompletedMessage
{
    public ProdComSovdForceCsrCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
