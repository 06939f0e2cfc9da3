/*
 * Binds the generic bus parameter monitor to J1587 nodes and TEA2 parameter responses, and
 * forwards both services to the base class.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

internal class J1587BusParameterMonitorActor(
        IApciPlusService apciPlusService,
        IMapperService mapperService)
    : BusParameterMonitorActorBase<IJ1587Node, ITea2ParameterResponse>(apciPlusService, mapperService)
{
    /// <summary>
    /// Fills the base class hook with a J1587 lister created through this actor's context, so the
    /// lister matches the node type.
    /// </summary>
    protected override IActorRef CreateBusParameterListerActor() => Context.CreateActor<J1587BusParameterListerActor>();
}
