/*
 * Signals that a file transfer has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;

internal class ProdComTransferFilesCompletedMessage : CompletedMessage
{
    public ProdComTransferFilesCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
