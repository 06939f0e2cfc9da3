/*
 * Lists parameters on an ISO 15765 bus through the shared lister base, typed with node names and
 * TEA2+ responses. It supplies the bus-specific child actor and wraps the run in a TEA2+ extended
 * session only when DTC control is to be disabled.
 */
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

internal class Iso15765BusParameterListerActor(ITea2PlusExtendedSessionService tea2PlusExtendedSessionService)
    : BusParameterListerActorBase<INodeName, ITea2PlusParameterResponse>
{
    protected override IActorRef CreateBusParameterListerChildActor()
    {
        return Context.CreateActor<Iso15765BusParameterListerChildActor>();
    }

    protected override void EnterExtendedSession(IConnection connection, bool disableDtcControl)
    {
        // When disableDtcControl is false neither hook calls the session service, so entering and
        // leaving stay paired by the same flag.
        if (disableDtcControl)
        {
            tea2PlusExtendedSessionService.EnterSession(connection, (ushort)1, true, true);
        }
    }

    protected override void LeaveExtendedSession(IConnection connection, bool disableDtcControl)
    {
        if (disableDtcControl)
        {
            tea2PlusExtendedSessionService.LeaveSession(connection, (ushort)1);
        }
    }
}
