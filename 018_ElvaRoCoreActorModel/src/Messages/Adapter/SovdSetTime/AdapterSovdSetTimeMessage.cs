using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetTime;

/// <summary>
/// Initiates an adapter-level SOVD set-time operation.
/// </summary>
internal class AdapterSovdSetTimeMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdSetTimeMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="busActors">Available SOVD bus actors keyed by connection information.</param>
    /// <param name="productInformation">The product context required for SOVD set time.</param>
    public AdapterSovdSetTimeMessage(
        IActorRef replyTo,
        IReadOnlyDictionary<IConnectionInformation, IActorRef> busActors,
        IProductInformation productInformation)
    {
        // Only the reply target is checked, because every progress and completion update for this
        // operation is sent to it. The bus actor map and product context are stored exactly as
        // passed.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        // This keeps a reference to the caller's dictionary, not a copy. If the sender later
        // changes a mutable dictionary behind it, the receiving actor sees those changes.
        BusActors = busActors;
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
    /// Gets the product context used by the operation.
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
