/*
 * Gives INode a strongly typed identifier, and out variance lets INode<Derived> stand in for
 * INode<Base>.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public interface INode<out TNodeIdentifier> : INode
    where TNodeIdentifier : INodeIdentifier
{
    new TNodeIdentifier NodeIdentifier { get; }
}
