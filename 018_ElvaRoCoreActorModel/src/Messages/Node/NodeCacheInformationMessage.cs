/*
 * Wraps a single node of type TNode and throws ArgumentNullException when that node is null.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;

namespace ElvaRo.Core.ActorModel.Messages.Node;

internal class NodeCacheInformationMessage<TNode>(TNode node) : MessageBase where TNode : INode
{
	public TNode Node { get; } = node ?? throw new ArgumentNullException(nameof(node));
}
