using Torronix.ApciPlus.Architecture.Commands.FileTransfer;

namespace Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer;

/// <summary>
/// Specifies the file and location transfers.
/// </summary>
public class FileTransferSpecification : IFileTransferSpecification
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public FileTransferSpecification()
    {
        Files = Array.Empty<IFileTransferEntity>();
    }

    /// <summary>
    /// Files to transfer.
    /// </summary>
    public IEnumerable<IFileTransferEntity> Files
    {
        get => files;
        // Each assignment copies the sequence into a new list, so later changes to the caller's
        // collection do not show through.
        set => files = value.ToList();
    }
        
    private List<IFileTransferEntity> files;
}
