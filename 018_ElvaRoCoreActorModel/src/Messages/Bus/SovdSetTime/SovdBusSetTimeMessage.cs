using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdSetTime;

/// <summary>
/// A command that represents a SOVD Set Time operation; this message contains the necessary data to execute the
/// Set Time operation.
/// </summary>
internal class SovdBusSetTimeMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusSetTimeMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusSetTimeMessage(
        IActorRef replyTo,
        IProductInformation productInformation)
    {
        // The reply reference is validated because every progress and completion reply is sent to
        // it. Product information is kept as given.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusSetTimeMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusSetTimeMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IProductInformation productInformation)
        : this(replyTo, productInformation)
    {
        // A null connection throws here, after the chained constructor has run. Connection stays
        // null only when the constructor without a connection is used.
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
