using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdForceCsr;

/// <summary>
/// Initiates an adapter-level SOVD CSR forcing operation.
/// </summary>
internal class AdapterSovdForceCsrMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdForceCsrMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="busActors">The available SOVD bus actors keyed by connection information.</param>
    /// <param name="ecus">The ECU SOVD identifiers targeted by the operation.</param>
    /// <param name="productInformation">The product context used by the operation.</param>
    public AdapterSovdForceCsrMessage(
        IActorRef replyTo,
        IReadOnlyDictionary<IConnectionInformation, IActorRef> busActors,
        IReadOnlyList<string> ecus,
        IProductInformation productInformation)
    {
        // Only the reply target is validated. The bus actor map, ECU list and product context are
        // stored exactly as passed, with no null check.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        BusActors = busActors;
        // The ECU identifiers keep the caller's list and order. Nothing here rejects an empty list
        // or duplicate entries.
        Ecus = ecus;
        ProductInformation = productInformation;
    }

    /// <summary>
    /// Gets the actor receiving operation updates.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the available SOVD bus actors.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusActors { get; }

    /// <summary>
    /// Gets the targeted ECU SOVD identifiers.
    /// </summary>
    public IReadOnlyList<string> Ecus { get; }

    /// <summary>
    /// Gets the product context used by the operation.
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
