/*
 * Typed node view. The typed Id and ConnectionInformation also answer the untyped INode members
 * through explicit default implementations, so implementers write only the typed members.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface INode<out TNodeId, TConnectionInformation> : INode
    where TNodeId : INodeId
    where TConnectionInformation : IConnectionInformation
{
    new TNodeId Id { get; }
    new TConnectionInformation ConnectionInformation { get; }

    void SetConnectionInformation(TConnectionInformation connectionInformation);

    INodeId INode.Id => Id;

    IConnectionInformation INode.ConnectionInformation => ConnectionInformation;
}
