/*
 * Request to list faults on a J1939 bus. Besides the connection, reply target and messenger
 * coordinator actor, it carries an acknowledgement cache, fault properties and a flag for a
 * vehicle-level listing. Optional node and fault identifier lists stay null when omitted, and
 * nothing is validated or copied.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;

internal class J1939ListFaultsMessage : MessageBase
{
    #region Constructors

    public J1939ListFaultsMessage(IConnection connection,
        IActorRef replyTo,
        IActorRef messengerCoordinatorActor,
        IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache,
        J1939FaultProperties faultProperties,
        bool isVehicleListFault,
        IReadOnlyList<IJ1939Node> nodes = null,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers = null)
    {
        Connection = connection;
        ReplyTo = replyTo;
        MessengerCoordinatorActor = messengerCoordinatorActor;
        // The cache arrives as a read-only view, unlike the IDictionary in
        // J1939AcknowledgeCacheMessage, so a handler cannot add entries through this property.
        AcknowledgeCache = acknowledgeCache;
        FaultProperties = faultProperties;
        Nodes = nodes;
        IsVehicleListFault = isVehicleListFault;
        FaultIdentifiers = faultIdentifiers;
    }

    #endregion

    #region Properties

    public IConnection Connection { get; }

    public IActorRef ReplyTo { get; }
    public IActorRef MessengerCoordinatorActor { get; }
    public J1939FaultProperties FaultProperties { get; }
    public IReadOnlyList<IJ1939Node> Nodes { get; }
    public IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> AcknowledgeCache { get; }
    public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }

    public bool IsVehicleListFault { get; }

    #endregion
}
