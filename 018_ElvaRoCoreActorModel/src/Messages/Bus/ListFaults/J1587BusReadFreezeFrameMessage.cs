/*
 * Request to read J1587 freeze frames for a list of faults. It carries the connection and its
 * information, product information, the faults and a map from each node to an actor. Only the
 * reply target is checked: a null one throws ArgumentNullException, and the other arguments are
 * stored as given.
 */
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Constants;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

internal class J1587BusReadFreezeFrameMessage<IJ1587Node, IMid> : MessageBase
{
    public J1587BusReadFreezeFrameMessage(IActorRef replyTo
        , IConnection connection
        , IConnectionInformation connectionInformation
        , IProductInformation productInformation
        , IReadOnlyList<IJ1587Fault> faultList
        , IReadOnlyDictionary<IJ1587Node, IActorRef> nodeActors)
    {
        // Checked first, so a missing reply target fails before any property is set.
        ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));
        ReplyTo = replyTo;
        Connection = connection;
        ConnectionInformation = connectionInformation;
        ProductInformation = productInformation;
        FaultList = faultList;
        NodeActors = nodeActors;
    }

    public IConnection Connection { get; }

    public IActorRef ReplyTo { get; }

    public IConnectionInformation ConnectionInformation { get; }
    public IProductInformation ProductInformation { get; }


    public IReadOnlyList<IJ1587Fault> FaultList { get; }
    public IReadOnlyDictionary<IJ1587Node, IActorRef> NodeActors { get; }
}
