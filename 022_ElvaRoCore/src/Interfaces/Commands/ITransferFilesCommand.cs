/*
 * File transfer command: one target node, a path string and the list of file descriptions to
 * transfer.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FileAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface ITransferFilesCommand : ICommand
{
  INodeId NodeId { get; }
  string Path { get; }
  IReadOnlyList<IFileInformation> FileInformationList { get; }
}
