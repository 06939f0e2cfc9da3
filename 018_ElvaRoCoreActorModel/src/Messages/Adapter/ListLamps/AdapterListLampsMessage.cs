using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;

/// <summary>
/// Represents the application-level request to list lamps.
/// </summary>
internal class AdapterListLampsMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListLampsMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="productInformation">The product information.</param>
    /// <param name="busActors">Available bus actors keyed by connection information.</param>
    public AdapterListLampsMessage(
        IActorRef replyTo,
        IProductInformation productInformation,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // The reply target and the product information are both required. The bus actor map is
        // optional.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(productInformation);

        ReplyTo = replyTo;
        ProductInformation = productInformation;
        // May be null when the caller passes no bus actors.
        BusActors = busActors;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the product information.
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    /// Gets the available bus actors that can be used to establish connectivity.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }
}
