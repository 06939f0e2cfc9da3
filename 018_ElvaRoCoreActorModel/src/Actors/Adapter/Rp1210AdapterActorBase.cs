/*
 * Shared base for RP1210-style adapter actors. It keeps the typed adapter wrapper and replaces it
 * when a connect completes. It forwards connection-monitoring requests to one child monitor actor,
 * together with the wrapped ApciPlus adapter and an immutable snapshot of the bus connection
 * cache.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;
using ElvaRo.Core.Interfaces;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Actors.Adapter;

internal abstract class Rp1210AdapterActorBase<TAdapter, TWrapper, TWrapped> : AdapterActorBase<TWrapper>
    where TAdapter : IWrapper<TWrapper, TWrapped>
    where TWrapper : Core.ValueObjects.AdapterAggregate.IAdapter
    where TWrapped : ApciPlusWrapper.Domain.IRp1210Adapter
{
    /// <summary>
    ///     The connection monitor actor.
    /// </summary>
    private readonly IActorRef connectionMonitorActor = Context.CreateActor<MonitorConnection.AdapterConnectionMonitorActor>();

    protected Rp1210AdapterActorBase(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {
    }

    /// <summary>
    ///     Gets the current adapter.
    /// </summary>
    protected TAdapter? Adapter { get; set; }

    protected override void Idle()
    {
        // The cast throws an InvalidCastException if the completed message carries an adapter of
        // another type.
        Receive<AdapterConnectCompletedMessage>(message => Adapter = (TAdapter)message.Adapter);

        Receive<AdapterMonitorConnectionMessage>(message =>
        {
            connectionMonitorActor.Tell(new AdapterMonitorConnectionMessage(
                message.ReplyTo,
                Adapter!.Wrapped,
                BusConnectionCache.ToImmutableList()));
        });

        base.Idle();
    }
}
