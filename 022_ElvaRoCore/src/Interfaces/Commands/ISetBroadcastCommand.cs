/*
 * Command holding a node list and one EnableBroadcast flag that applies to the whole list.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface ISetBroadcastCommand : ICommand
{
  IReadOnlyList<INodeId> NodeIds { get; }
  bool EnableBroadcast { get; }
}
