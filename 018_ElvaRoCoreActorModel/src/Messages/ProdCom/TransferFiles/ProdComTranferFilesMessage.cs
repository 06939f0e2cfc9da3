/*
 * Executor-side file transfer: it carries the adapter actors to contact, the target node id, a
 * path string and the list of file information entries, while ExecutorMessageBase keeps the
 * observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;

internal class ProdComTranferFilesMessage : ExecutorMessageBase<IFileTransferResult>
{
    public ProdComTranferFilesMessage(
        IObserver<IFileTransferResult> observer,
        IReadOnlyList<IActorRef> adapterActors,
        INodeId nodeId,
        string path,
        IReadOnlyList<IFileInformation> fileInformationList) : base(observer)
    {
        // The checks run in order, so the ArgumentNullException names the first null argument; an
        // empty list or an empty path is accepted.
        ArgumentNullException.ThrowIfNull(adapterActors);
        ArgumentNullException.ThrowIfNull(nodeId);
        ArgumentNullException.ThrowIfNull(path);
        ArgumentNullException.ThrowIfNull(fileInformationList);

        AdapterActors = adapterActors;
        NodeId = nodeId;
        Path = path;
        FileInformationList = fileInformationList;
    }

    public IReadOnlyList<IActorRef> AdapterActors { get; }
    public INodeId NodeId { get; }
    public string Path { get; }
    public IReadOnlyList<IFileInformation> FileInformationList { get; }
}
