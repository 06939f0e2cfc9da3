/*
 * Progress report for a file transfer, typed to IFileTransferResult. It can carry bare progress,
 * progress with a result value, or progress with an ExceptionBase error, each passed unchanged to
 * the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles
{
    internal class AdapterTransferFilesProgressMessage : ProgressMessageBase<IFileTransferResult>
    {
        public AdapterTransferFilesProgressMessage(IProgress progress) : base(progress) { }
        public AdapterTransferFilesProgressMessage(IProgress progress, IFileTransferResult value) : base(progress, value) { }
        public AdapterTransferFilesProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error) { }
    }
}
