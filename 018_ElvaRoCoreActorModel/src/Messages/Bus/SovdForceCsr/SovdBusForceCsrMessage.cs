using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdForceCsr;

/// <summary>
/// A command that represents a SOVD Force CSR operation; this message contains the necessary data to execute the
/// Force CSR operation.
/// </summary>
internal class SovdBusForceCsrMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusForceCsrMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="ecus">The IDs of the ECUs to force CSR; if null or empty, all ECUs will be targeted</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusForceCsrMessage(
        IActorRef replyTo,
        IReadOnlyList<string>? ecus,
        IProductInformation productInformation)
    {
        // Ecus is stored as given. Per its contract, null and an empty list both mean that every
        // ECU is targeted.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        Ecus = ecus;
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusForceCsrMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="ecus">The IDs of the ECUs to force CSR; if null or empty, all ECUs will be targeted</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusForceCsrMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IReadOnlyList<string>? ecus,
        IProductInformation productInformation)
        : this(replyTo, ecus, productInformation)
    {
        // This check runs after the chained constructor has set ReplyTo, Ecus and
        // ProductInformation. A null connection throws here even though the parameter is declared
        // nullable.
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
    /// The IDs of the ECUs to force CSR; if null or empty, all ECUs will be targeted
    /// </summary>
    public IReadOnlyList<string>? Ecus { get; }

    /// <summary>
    /// The product information of the PC-Laser node
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
