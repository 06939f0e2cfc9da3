/*
 * Completion message for a bus file transfer; it forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;

internal class BusTransferFilesCompletedMessage : CompletedMessage
{
  public BusTransferFilesCompletedMessage(IProgress progress)
    : base(progress)
  {
  }
}
