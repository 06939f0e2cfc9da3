/*
 * Reset command pairing one NodeResetType with a list of nodes, so every listed node shares that
 * reset type.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IResetNodeCommand : ICommand
{
  NodeResetType ResetType { get; }
  IReadOnlyList<INodeId> NodeIds { get; }
}
