using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateList;

/// <summary>
/// A command that represents a SOVD Vehicle update operation; this message contains the necessary data to execute the
/// vehicle update list operation.
/// </summary>
internal class SovdBusVehicleUpdateListMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusVehicleUpdateListMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleUpdateListMessage(
        IActorRef replyTo,
        IProductInformation productInformation)
    {
        // The reply target is the only argument checked. The product information is stored as
        // given, even if null.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusVehicleUpdateListMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleUpdateListMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IProductInformation productInformation)
        : this(replyTo, productInformation)
    {
        // This check runs after the chained constructor has set ReplyTo and ProductInformation. A
        // null connection therefore throws after those assignments, and the caller never gets the
        // object. Connection is null only when the constructor without a connection is used.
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
