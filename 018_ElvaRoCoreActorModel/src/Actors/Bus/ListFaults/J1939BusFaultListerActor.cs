/*
 * Relays a bus-level fault listing request to a child J1939 lister actor and passes its results
 * back. The actor handles one request while idle, then while busy forwards progress to the
 * requester, acknowledge-cache messages to the parent, and completion or errors to both.
 */
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;

internal class J1939BusFaultListerActor : ProdComActorBase
{
    /// <summary>
    /// Requester of the current listing, set on each request and used by the busy handlers.
    /// </summary>
    private IActorRef replyTo;
    private IActorRef j1939Actor;

    public J1939BusFaultListerActor()
    {
        j1939Actor = Context.CreateActor<J1939FaultListerActor>();
        
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<J1939BusListFaultsMessage>(message =>
        {
            replyTo = message.ReplyTo;
            
            // Sends replies back here via Context.Self, asks for all fault properties, and passes
            // only the node actor keys.
            var j1939Message = new J1939ListFaultsMessage(
                message.Connection,
                Context.Self,
                message.MessengerCoordinatorActor,
                message.AcknowledgeCache,
                J1939FaultProperties.AllFaults,
                message.IsVehicleListFault,
                message.NodeActors.Keys.ToList(),
                message.FaultIdentifiers);
            
            j1939Actor.Tell(j1939Message);
            
            Become(() => Busy(j1939Actor));
        });
    }
    
    private void Busy(IActorRef j1939Actor)
    {
        // After an error the child is stopped, but the actor stays busy and creates no new child.
        Receive<ErroredMessage>(message =>
        {
            replyTo.Tell(message);
            Context.Parent.Tell(message);
            
            j1939Actor.Tell(PoisonPill.Instance);
        });
        
        Receive<J1939ListFaultsProgressMessage>(message =>
        {
            replyTo.Tell(new BusListFaultsProgressMessage(message.Progress, message.Result));
        });
        
        Receive<J1939AcknowledgeCacheMessage>(message =>
        {
            Context.Parent.Tell(message);
        });
        
        Receive<J1939ListFaultsCompletedMessage>(message =>
        {
            var completedMessage = new BusListFaultsCompletedMessage(message.Progress);
            replyTo.Tell(completedMessage);
            Context.Parent.Tell(completedMessage);
            
            j1939Actor.Tell(PoisonPill.Instance);
            // The field gets a fresh child so the next idle request reaches a live actor.
            this.j1939Actor = Context.CreateActor<J1939FaultListerActor>();
            
            Become(() => Idle());
        });
    }
}
