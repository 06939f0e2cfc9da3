/*
 * Routine command: a routine code and Pcmd value applied to one node with an input value, carrying
 * its own cancellation token and a flag marking routines that need a manual stop.
 */
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IExecuteRoutineCommand : ICommand
{
  string PartnerId { get; }
  string RoutineCode { get; }
  PcmdType Pcmd { get; }
  INodeId NodeId { get; }
  IValue Value { get; }
  CancellationToken CancellationToken { get; }
  bool RequiresManualStop { get; }
}
