/*
 * Binds the generic bus parameter monitor to ISO 15765 CAN nodes and TEA2+ parameter responses,
 * and forwards both services to the base class.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

internal class Iso15765BusParameterMonitorActor(
    IApciPlusService apciPlusService,
    IMapperService mapperService)
    : BusParameterMonitorActorBase<IIso15765CanNode, ITea2PlusParameterResponse>(apciPlusService, mapperService)
{
    /// <summary>
    /// Fills the base class hook with an ISO 15765 lister created through this actor's context, so
    /// the lister matches the node type.
    /// </summary>
    protected override IActorRef CreateBusParameterListerActor() => Context.CreateActor<Iso15765BusParameterListerActor>();
}
