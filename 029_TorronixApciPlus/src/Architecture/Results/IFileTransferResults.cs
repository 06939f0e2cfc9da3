using Torronix.ApciPlus.Architecture.Commands.FileTransfer;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Outcome per transferred file entity.
/// </summary>
public interface IFileTransferResults : IResults, IEnumerable<IFileTransferEntityResult>
{
    IFileTransferEntityResult this[int index] { get; }
}
