using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Represents a list nodes command.
/// </summary>
public interface IListNodesCommand : ICommand
{
  /// <summary>
  /// ForcePhysicalReadout requests reading from the units themselves.
  /// </summary>
  IReadOnlyList<INodeId> NodeIds { get; }
  bool ForcePhysicalReadout { get; }
  IHeader Header { get; }
}
