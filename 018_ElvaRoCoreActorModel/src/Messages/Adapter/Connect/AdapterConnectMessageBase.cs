/*
 * Shared payload for adapter connect requests: the adapter, the candidate connection informations,
 * the reply target and the internet connectivity type. The generic subclass gives each derived
 * connect message a typed view of the same adapter.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class AdapterConnectMessageBase : MessageBase
{
    /// <summary>
    /// Protected, so only derived message types can build one; nothing here is null-checked.
    /// </summary>
    protected AdapterConnectMessageBase(IAdapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity)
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

internal class AdapterConnectMessageBase<TAdapter> : AdapterConnectMessageBase where TAdapter : IAdapter
{
    protected AdapterConnectMessageBase(TAdapter adapter, IReadOnlyList<IConnectionInformation> connectionInformations, IActorRef replyTo, InternetConnectivityType internetConnectivity) : base(adapter, connectionInformations, replyTo, internetConnectivity)
    {
    }

    /// <summary>
    /// Hides the base property with a typed view of the same stored object; the cast holds because
    /// the constructor only accepts a TAdapter, while reads through a base-typed reference still
    /// return IAdapter.
    /// </summary>
    public new TAdapter Adapter => (TAdapter)base.Adapter;
}
