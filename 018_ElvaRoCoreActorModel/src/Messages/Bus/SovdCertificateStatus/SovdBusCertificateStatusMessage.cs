using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdCertificateStatus;

/// <summary>
/// A command that represents a SOVD Certificate status operation; this message contains the necessary data to execute the
/// Certificate Status operation.
/// </summary>
internal class SovdBusCertificateStatusMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusCertificateStatusMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusCertificateStatusMessage(
        IActorRef replyTo,
        IProductInformation productInformation)
    {
        // Only the reply target is checked. The product information may arrive null.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusCertificateStatusMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusCertificateStatusMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IProductInformation productInformation)
        : this(replyTo, productInformation)
    {
        // A null connection throws here. Connection is null only on messages built without a
        // connection.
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
    /// The product information of the PC-Laser node
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
