using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdSetWellKnownFactory;

/// <summary>
/// A command that represents a SOVD Set Well-Known Factory operation; this message contains the necessary data to execute the
/// Set Well-Known Factory operation.
/// </summary>
internal class SovdBusSetWellKnownFactoryMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusSetWellKnownFactoryMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="wellKnownConfigUrl">The well-known config URL of the Service Manager (PC-Laser)</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusSetWellKnownFactoryMessage(
        IActorRef replyTo,
        string? wellKnownConfigUrl,
        IProductInformation productInformation)
    {
        // Only the reply target is required. The config URL may be null, and any string, including
        // an empty one, is stored unchanged.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        WellKnownConfigUrl = wellKnownConfigUrl;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusSetWellKnownFactoryMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="wellKnownConfigUrl">The well-known config URL of the Service Manager (PC-Laser)</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusSetWellKnownFactoryMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        string? wellKnownConfigUrl,
        IProductInformation productInformation)
        : this(replyTo, wellKnownConfigUrl, productInformation)
    {
        // The connection is required here. The URL and product information were already stored by
        // the chained constructor and are passed through unchecked.
        ArgumentNullException.ThrowIfNull(connection);
        Connection = connection;
    }

    /// <summary>
    /// The <see cref="IActorRef" /> to reply to with progress or completion messages
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// The SOVD connection to use when communicating with the network
    /// </summary>
    public ISovdConnection? Connection { get; }

    /// <summary>
    /// The well-known config URL of the Service Manager (PC-Laser)
    /// </summary>
    public string? WellKnownConfigUrl { get; }

    /// <summary>
    /// The product information of the PC-Laser node
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
