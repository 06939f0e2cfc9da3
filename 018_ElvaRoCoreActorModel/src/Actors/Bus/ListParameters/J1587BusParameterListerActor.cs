/*
 * Lists parameters on a J1587 bus through the shared lister base, keyed by MID with TEA2
 * responses; it supplies only its child actor and leaves the session hooks to the base.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

internal class J1587BusParameterListerActor : BusParameterListerActorBase<IMid, ITea2ParameterResponse>
{
    protected override IActorRef CreateBusParameterListerChildActor()
    {
        return Context.CreateActor<J1587BusParameterListerChildActor>();
    }
}
