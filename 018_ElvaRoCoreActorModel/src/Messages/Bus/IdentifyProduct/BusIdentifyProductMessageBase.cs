/*
 * Shared base for product identification requests: it requires an actor to reply to and carries an
 * optional connection and optional connection information, both null when omitted.
 */
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;

internal abstract class BusIdentifyProductMessageBase : MessageBase
{
    #region Constructors

    protected BusIdentifyProductMessageBase(IActorRef replyTo, IConnection? connection = null, IConnectionInformation? connectionInformation = null)
    {
        // A missing reply target fails here with ArgumentNullException, before any property is
        // set, rather than later when a result is sent.
        ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));

        ReplyTo = replyTo;
        Connection = connection;
        ConnectionInformation = connectionInformation;
    }

    #endregion

    #region Properties

    public IActorRef ReplyTo { get; }

    public IConnection Connection { get; }
    public IConnectionInformation ConnectionInformation { get; }

    #endregion
}
