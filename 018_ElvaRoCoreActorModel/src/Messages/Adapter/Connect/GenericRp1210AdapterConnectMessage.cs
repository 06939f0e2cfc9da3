/*
 * Connect request for an IGenericRp1210Adapter; it adds no fields and only fixes the adapter type,
 * so its Adapter property returns IGenericRp1210Adapter with no cast by the reader.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class GenericRp1210AdapterConnectMessage : AdapterConnectMessageBase<IGenericRp1210Adapter>
{
    public GenericRp1210AdapterConnectMessage(IGenericRp1210Adapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity) : base(adapter, connectionInformations, replyTo, internetConnectivity)
    {
    }
}
