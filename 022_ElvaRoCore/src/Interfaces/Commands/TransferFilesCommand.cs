/*
 * Describes a file transfer to one node: the node id, a target path and the list of file
 * information entries.
 */
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class TransferFilesCommand : ITransferFilesCommand
{
    public TransferFilesCommand(INodeId nodeId, string path, IReadOnlyList<IFileInformation> fileInformationList)
    {
        // Each argument must be non-null. An empty path or an empty file list still passes, and
        // the list is kept by reference rather than copied.
        ArgumentNullException.ThrowIfNull(nodeId);
        ArgumentNullException.ThrowIfNull(path);
        ArgumentNullException.ThrowIfNull(fileInformationList);

        NodeId = nodeId;
        Path = path;
        FileInformationList = fileInformationList;
    }

    public INodeId NodeId { get; }

    public string Path { get; }

    public IReadOnlyList<IFileInformation> FileInformationList { get; }
}
