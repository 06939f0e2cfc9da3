/*
 * Progress report for a bus file transfer. The first overload passes only the progress to
 * ProgressMessageBase; the second also passes an error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;

internal class BusTransferFilesProgressMessage : ProgressMessageBase
{
  public BusTransferFilesProgressMessage(IProgress progress)
    : base(progress)
  {
  }

  public BusTransferFilesProgressMessage(IProgress progress, ExceptionBase error)
    : base(progress, error)
  {
  }
}
