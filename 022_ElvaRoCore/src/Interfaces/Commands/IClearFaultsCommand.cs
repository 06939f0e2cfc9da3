/*
 * Clear-faults command: the nodes to act on and the identifiers of the faults to clear, each given
 * as a read-only list.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IClearFaultsCommand : ICommand
{
  IReadOnlyList<INodeId> Nodes { get; }
  IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }
}
