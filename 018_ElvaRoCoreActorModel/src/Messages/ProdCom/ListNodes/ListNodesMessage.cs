using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;

/// <summary>
///     Represents the actor model message that initiates listing ECU nodes for the current product.
/// </summary>
/// <param name="nodeIds">An optional filter list that restricts (non-metadata) node collection to the specified node IDs.</param>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="mode">The list nodes mode which defines if DMDs are queried or gateways are read</param>
internal class ListNodesMessage(IObserver<IListNodesResult> observer, IReadOnlyList<INodeId>? nodeIds = null, ListNodesMode mode = ListNodesMode.Resolve) : RequestMessageBase<IListNodesResult>(observer)
{
    /// <summary>The optional filter list that restricts (non-metadata) node collection</summary>
    public IReadOnlyList<INodeId>? NodeIds { get; } = nodeIds;

    /// <summary>The list nodes mode</summary>
    public ListNodesMode Mode { get; } = mode;
}
