using Akka.Actor;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdatePushFiles;

/// <summary>
/// A command that represents a SOVD Vehicle update operation; this message contains the necessary data to execute the
/// vehicle update push files operation.
/// </summary>
internal class SovdBusVehicleUpdatePushFilesMessage : MessageBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="SovdBusVehicleUpdatePushFilesMessage" /> class without specifying a
    /// SOVD connection
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="files">The list of files to push as part of the vehicle update</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleUpdatePushFilesMessage(
        IActorRef replyTo,
        IReadOnlyList<ISovdVehicleUpdatePushFile> files,
        IProductInformation productInformation)
    {
        // Every reply to this command goes to this actor, so a null reference is rejected here
        // rather than failing later when progress is sent.
        ArgumentNullException.ThrowIfNull(replyTo);
        // The list may be empty but not null. The list is stored as given, so a caller that keeps
        // a mutable list behind this interface must not change it after sending.
        ArgumentNullException.ThrowIfNull(files);
        ReplyTo = replyTo;
        Files = files;
        // Product information is not null-checked, so a message can carry a null value despite the
        // non-nullable type.
        ProductInformation = productInformation;
    }

    /// <summary>Creates a new instance of the <see cref="SovdBusVehicleUpdatePushFilesMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The SOVD connection to use when communicating with the network</param>
    /// <param name="files">The list of files to push as part of the vehicle update</param>
    /// <param name="productInformation">The product information of the PC-Laser node</param>
    public SovdBusVehicleUpdatePushFilesMessage(
        IActorRef replyTo,
        ISovdConnection? connection,
        IReadOnlyList<ISovdVehicleUpdatePushFile> files,
        IProductInformation productInformation)
        : this(replyTo, files, productInformation)
    {
        // The connection parameter is nullable only in its declared type. Passing null throws
        // here, and ReplyTo and Files have already been checked and set by the chained
        // constructor. Connection stays null only when the other constructor is used.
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
    /// The list of files to push as part of the vehicle update; each file contains its operation and the target ECU
    /// (Fabric, Subsegment, or Atomic ECU identifier).
    /// </summary>
    public IReadOnlyList<ISovdVehicleUpdatePushFile> Files { get; }

    /// <summary>
    /// The product information of the PC-Laser node
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
