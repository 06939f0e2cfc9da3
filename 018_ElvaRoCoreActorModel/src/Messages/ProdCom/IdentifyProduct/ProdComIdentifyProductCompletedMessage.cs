using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its identify-product work.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
/// <param name="nodes">The nodes of the product to support the publication of the message.</param>
internal class ProdComIdentifyProductCompletedMessage(IProgress progress, IReadOnlyList<INode> nodes) : CompletedMessage(progress)
{
    /// <summary>
    ///     Gets the nodes of the product to support the publication of the message.
    /// </summary>
    public IReadOnlyList<INode> Nodes { get; } = nodes ?? throw new ArgumentNullException(nameof(nodes));
}
