/*
 * Reports file-transfer progress and an optional error, with no further payload.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class FileTransferResult : IFileTransferResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
