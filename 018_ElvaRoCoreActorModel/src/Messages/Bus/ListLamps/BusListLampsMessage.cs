using System;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;

/// <summary>
///     Message that requests a bus to list lamps.
/// </summary>
internal class BusListLampsMessage : MessageBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive response.</param>
    /// <param name="productInformation">
    ///     Product information.
    /// </param>
    public BusListLampsMessage(IActorRef replyTo, IProductInformation productInformation)
    {
        // Only replyTo is checked. productInformation is stored as given.
        ArgumentNullException.ThrowIfNull(replyTo);
        // The two-argument constructor leaves Connection and ConnectionInformation null, so
        // handlers must not assume a connection exists.
        ReplyTo = replyTo;
        ProductInformation = productInformation;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive response.</param>
    /// <param name="connection">A reference to the connection.</param>
    /// <param name="connectionInformation">Connection information.</param>
    /// <param name="productInformation">
    ///     Product information.
    /// </param>
    public BusListLampsMessage(IActorRef replyTo, IConnection connection,
        IConnectionInformation connectionInformation, IProductInformation productInformation)
        : this(replyTo, productInformation)
    {
        // Chained through this(...), so the replyTo null check runs before these are assigned.
        Connection = connection;
        ConnectionInformation = connectionInformation;
    }

    /// <summary>
    ///     Gets a reference to the actor that should receive the response.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    ///     Gets the product information.
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    ///     Gets a reference to the connection.
    /// </summary>
    public IConnection Connection { get; }

    /// <summary>
    ///     Gets the connection information.
    /// </summary>
    public IConnectionInformation ConnectionInformation { get; }
}
