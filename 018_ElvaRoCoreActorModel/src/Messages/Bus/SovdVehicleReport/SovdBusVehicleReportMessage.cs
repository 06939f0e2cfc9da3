using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleReport;

/// <summary>
/// A command that represents a SOVD Vehicle report operation; this message contains the necessary data to execute the
/// vehicle report operation.
/// </summary>
internal class SovdBusVehicleReportMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusVehicleReportMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleReportMessage(
        IActorRef replyTo,
        IProductInformation productInformation)
    {
        // Replies need a target actor, so a null reply reference fails at construction. Product
        // information is not checked.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusVehicleReportMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleReportMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IProductInformation productInformation)
        : this(replyTo, productInformation)
    {
        // A null connection throws only in this overload. The other overload leaves Connection
        // null, so handlers must allow for both cases.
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
