using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;

/// <summary>
///     Represents the actor model message that initiates listing ECU nodes for the current product.
/// </summary>
internal class ProdComListNodesMessage : ExecutorMessageBase<IListNodesResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListNodesMessage" /> class.
    /// </summary>
    /// <param name="observer">The observer used to notify the receiving actors</param>
    /// <param name="productInformation">The product information of the current product.</param>
    /// <param name="adpaterActors">A list of adapter actors used to communicate with MVCI interfaces.</param>
    /// <param name="internetConnectivity">The internet connectivity provider to use.</param>
    /// <param name="nodeIds">An optional filter list that restricts (non-metadata) node collection to the specified node IDs.</param>
    /// <param name="mode">The list nodes mode which defines if DMDs are queried or gateways are read</param>
    public ProdComListNodesMessage(
        IObserver<IListNodesResult> observer,
        IProductInformation productInformation,
        IReadOnlyList<IActorRef> adpaterActors,
        InternetConnectivityType internetConnectivity,
        IReadOnlyList<INodeId>? nodeIds = null,
        ListNodesMode mode = ListNodesMode.Resolve) : base(observer)
    {
        // No argument is checked in this constructor: product information, adapter actors and node
        // IDs are stored as passed, including null.
        ProductInformation = productInformation;
        AdapterActors = adpaterActors;
        InternetConnectivity = internetConnectivity;
        NodeIds = nodeIds;
        Mode = mode;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListNodesMessage" /> class for android specific logic.
    /// </summary>
    /// <param name="adpaterActors">A list of adapter actors used to communicate with MVCI interfaces.</param>
    /// <param name="replyTo">The reference of the actor that awaits the response of the list nodes command.</param>
    /// <param name="internetConnectivity">The internet connectivity provider to use.</param>
    /// <param name="mode">The list nodes mode which defines if DMDs are queried or gateways are read</param>
    public ProdComListNodesMessage(
        IReadOnlyList<IActorRef> adpaterActors,
        IActorRef replyTo,
        InternetConnectivityType internetConnectivity,
        ListNodesMode mode = ListNodesMode.Resolve) : base(null!)
    {
        // This path passes a null observer to the base, so the reply target is the only way a
        // result can leave; both lists and the reply target must be present.
        ArgumentNullException.ThrowIfNull(adpaterActors);
        ArgumentNullException.ThrowIfNull(replyTo);

        // Product information and node IDs stay unset here, so a handler of an internal command
        // must not read ProductInformation or rely on a node filter.
        AdapterActors = adpaterActors;
        ReplyTo = replyTo;
        InternetConnectivity = internetConnectivity;
        Mode = mode;

        // Marks the message as having no external observer; handlers should branch on this flag
        // before notifying the observer, which is null on this path.
        IsInternalCommand = true;
    }

    /// <summary>The optional filter list that restricts (non-metadata) node collection</summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }

    /// <summary>The product information that shall be used for identifying the product.</summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    ///     A list of adapter actors used to communicate with MVCI interfaces.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; }

    /// <summary>The reference of the actor that wishes to be notified of the list nodes response.</summary>
    public IActorRef? ReplyTo { get; }

    /// <summary>The list nodes mode</summary>
    public ListNodesMode Mode { get; }

    /// <summary>The user preferred internet connectivity</summary>
    public InternetConnectivityType InternetConnectivity { get; }

    /// <summary>
    ///     States if the list node message is an internal command that is issued without an external feedback
    /// </summary>
    public bool IsInternalCommand { get; }
}
