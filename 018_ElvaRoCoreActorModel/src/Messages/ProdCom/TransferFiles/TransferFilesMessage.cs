/*
 * Requests that a list of files be transferred to a path on one node; the observer goes to
 * RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;
    
internal class TransferFilesMessage : RequestMessageBase<IFileTransferResult>
{
    public TransferFilesMessage(
        IObserver<IFileTransferResult> observer,
        INodeId nodeId,
        string path,
        IReadOnlyList<IFileInformation> fileInformationList) : base(observer)
    {
        // The node id, path and file list must each be non-null; an empty path or an empty list is
        // accepted unchanged.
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
