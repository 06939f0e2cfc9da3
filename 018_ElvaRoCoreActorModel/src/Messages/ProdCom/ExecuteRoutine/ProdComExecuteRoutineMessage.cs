using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;

/// <summary>
///     Represents the actor model message that initiates the product execute routine process in the prodCom executor actor.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="productInformation">The product information of the current product.</param>
/// <param name="adapterActors">A list of adapter actors used to communicate with MVCI interfaces.</param>
/// <param name="partnerId">The partner (i.e. mobile client) id.</param>
/// <param name="routineCode">The code of the routine to be executed.</param>
/// <param name="pcmd">The PCMD value to be used for the routine execution.</param>
/// <param name="nodeId">The node ID of the routine that shall be executed.</param>
/// <param name="value">The input value to be used for the routine execution.</param>
/// <param name="requiresManualStop">A flag indicating whether the routine execution requires a manual stop.</param>
/// <param name="cancellationToken">The token that shall be issued in order to notify that the start operation shall be cancelled.</param>
internal class ProdComExecuteRoutineMessage(
    IObserver<IExecuteRoutineResult> observer,
    IProductInformation productInformation,
    IReadOnlyList<IActorRef> adapterActors,
    string partnerId,
    string routineCode,
    PcmdType pcmd,
    INodeId nodeId,
    IValue value,
    bool requiresManualStop,
    CancellationToken cancellationToken
) : ExecutorMessageBase<IExecuteRoutineResult>(observer)
{
    /// <summary>
    ///     Gets the product information used by the executor actor to resolve product-specific adapter mappings.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation ?? throw new ArgumentNullException(nameof(productInformation));

    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded result.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; } = adapterActors;

    /// <inheritdoc />
    public string PartnerId { get; } = partnerId ?? throw new ArgumentNullException(nameof(partnerId));

    /// <inheritdoc />
    public string RoutineCode { get; } = routineCode;

    /// <inheritdoc />
    public PcmdType Pcmd { get; } = pcmd;

    /// <inheritdoc />
    public INodeId NodeId { get; } = nodeId ?? throw new ArgumentNullException(nameof(nodeId));

    /// <inheritdoc />
    public IValue Value { get; } = value;

    /// <inheritdoc />
    public CancellationToken CancellationToken { get; } = cancellationToken;

    /// <inheritdoc />
    public bool RequiresManualStop { get; } = requiresManualStop;
}
