using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;

/// <summary>
/// Initiates an adapter-level SOVD certificate-status operation.
/// </summary>
internal class AdapterSovdCertificateStatusMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdCertificateStatusMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="busActors">The available SOVD bus actors keyed by connection information.</param>
    /// <param name="productInformation">The product context used to resolve certificate targets.</param>
    public AdapterSovdCertificateStatusMessage(
        IActorRef replyTo,
        IReadOnlyDictionary<IConnectionInformation, IActorRef> busActors,
        IProductInformation productInformation)
    {
        // Only the reply target is validated, so every update of the certificate-status operation
        // has a destination. The other arguments are stored as passed.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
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
