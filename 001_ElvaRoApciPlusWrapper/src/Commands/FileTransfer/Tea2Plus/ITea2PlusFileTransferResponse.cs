/*
 * Progress response for a Tea2Plus file transfer, listing per-entity transfer results.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;

public interface ITea2PlusFileTransferResponse : IProgressResponse
{
    IReadOnlyList<IFileTransferEntityResult> Results { get; }
}
