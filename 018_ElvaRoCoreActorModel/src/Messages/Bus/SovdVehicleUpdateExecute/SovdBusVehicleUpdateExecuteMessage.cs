using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateExecute;

/// <summary>
/// A command that represents a SOVD Vehicle update operation; this message contains the necessary data to execute the
/// vehicle update execute operation.
/// </summary>
internal class SovdBusVehicleUpdateExecuteMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusVehicleUpdateExecuteMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="updatePackageId">The identifier of the update package to execute in the CSMS</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleUpdateExecuteMessage(
        IActorRef replyTo,
        string updatePackageId,
        IProductInformation productInformation)
    {
        // The reply target and package identifier are both required. An empty package identifier
        // is accepted, because only null is checked.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(updatePackageId);
        ReplyTo = replyTo;
        UpdatePackageId = updatePackageId;
        // Product information is stored without a check, so a null value can reach the handler.
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusVehicleUpdateExecuteMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="updatePackageId">The identifier of the update package to execute in the CSMS</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    /// <param name="connectionInformation">The connection information for the SOVD connection</param>
    public SovdBusVehicleUpdateExecuteMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        string updatePackageId,
        IProductInformation productInformation,
        ISovdConnectionInformation? connectionInformation = null)
        : this(replyTo, updatePackageId, productInformation)
    {
        // The connection must be non-null even though the parameter is declared nullable.
        ArgumentNullException.ThrowIfNull(connection);
        Connection = connection;
        // Connection information is optional and defaults to null. It is never set by the
        // constructor without a connection, so ConnectionInformation can be non-null only when
        // Connection is non-null.
        ConnectionInformation = connectionInformation;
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
    /// The identifier of the update package to execute in the CSMS
    /// </summary>
    public string UpdatePackageId { get; }

    /// <summary>
    /// The product information of the PC-Laser node
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    /// The connection information for the SOVD connection; this is null if no SOVD connection is specified
    /// </summary>
    public ISovdConnectionInformation? ConnectionInformation { get; }
}
