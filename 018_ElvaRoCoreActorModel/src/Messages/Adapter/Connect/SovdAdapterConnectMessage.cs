/*
 * Connect request for an ISovdAdapter that adds a chassis identifier to the shared connect
 * payload; the identifier is stored without a null check, while the other four values go to
 * AdapterConnectMessageBase.
 */
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class SovdAdapterConnectMessage : AdapterConnectMessageBase<ISovdAdapter>
{
    public SovdAdapterConnectMessage(ISovdAdapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity, IChassisIdentifier chassisIdentifier) : base(adapter, connectionInformations, replyTo, internetConnectivity)
    {
        ChassisIdentifier = chassisIdentifier;
    }

    public IChassisIdentifier ChassisIdentifier { get; }
}
