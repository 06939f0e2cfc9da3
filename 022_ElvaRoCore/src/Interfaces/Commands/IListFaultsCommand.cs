/*
 * List-faults command: the nodes and fault identifiers to read, a status filter, and two flags
 * choosing whether extended data and snapshots are read as well.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IListFaultsCommand : ICommand
{
  IReadOnlyList<INodeId> Nodes { get; }
  FaultStatusFilter FaultFilter { get; }
  bool ShouldReadExtendedData { get; }
  IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }
  bool ShouldReadSnapshot { get; }
}
