/*
 * Result carrying at most one node, and that node may be null.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IListNodesResult : IResult
{
  INode? Node { get; }
}
