/*
 * Signals completion of a file transfer adapter operation, forwarding its progress to the base
 * completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles
{
    internal class AdapterTransferFilesCompletedMessage : CompletedMessage
    {
        public AdapterTransferFilesCompletedMessage(IProgress progress)
        : base(progress)
        { }
    }
}
