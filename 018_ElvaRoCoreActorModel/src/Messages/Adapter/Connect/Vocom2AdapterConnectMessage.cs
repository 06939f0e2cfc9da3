/*
 * Connect request for an IVocom2Adapter; it adds no fields and only fixes the adapter type, so its
 * Adapter property returns IVocom2Adapter.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class Vocom2AdapterConnectMessage : AdapterConnectMessageBase<IVocom2Adapter>
{
    public Vocom2AdapterConnectMessage(IVocom2Adapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity) : base(adapter, connectionInformations, replyTo, internetConnectivity)
    {
    }
}
