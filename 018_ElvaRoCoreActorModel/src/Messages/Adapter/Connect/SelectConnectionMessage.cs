/*
 * Request to pick connections from a candidate list for an adapter, with the reply target and the
 * internet connectivity type. It holds the same four values as AdapterConnectMessageBase but
 * derives straight from MessageBase, so it is not one of the typed connect messages.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class SelectConnectionMessage : MessageBase
{
    public SelectConnectionMessage(IAdapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity)
    {
        Adapter = adapter;
        ConnectionInformations = connectionInformations;
        ReplyTo = replyTo;
        InternetConnectivity = internetConnectivity;
    }

    public IAdapter Adapter { get; }
    public IReadOnlyList<IConnectionInformation> ConnectionInformations { get; }
    public IActorRef ReplyTo { get; }
    public InternetConnectivityType InternetConnectivity { get; }
}
