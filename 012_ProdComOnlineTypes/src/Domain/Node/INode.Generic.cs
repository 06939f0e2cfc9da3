/*
 * Adds a NodeId typed as TNodeId; the node classes also satisfy INode's INodeId-typed NodeId
 * through an explicit implementation.
 */
namespace ProdComOnline.Types.Domain.Node
{
  public interface INode<TNodeId> : INode, IEquatable<INode>, IEquatable<INode<TNodeId>>
    where TNodeId : INodeId
  {
    TNodeId NodeId { get; }
  }
}
