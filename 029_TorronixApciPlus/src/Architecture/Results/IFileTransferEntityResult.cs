/*
 * Pairs a file transfer entity with an error exception.
 */
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IFileTransferEntityResult
{
    IFileTransferEntity FileTransferEntity { get; }

    Exception Error { get; }
}
