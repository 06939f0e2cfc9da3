/*
 * Command naming exactly one node for the normal-mode request.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface ISetNodeNormalModeCommand : ICommand
{
  INodeId NodeId { get; }
}
