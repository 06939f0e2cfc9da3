/*
 * Forwards a set-broadcast request, made of the enabled flag and node ids, to each adapter actor
 * in the message. Each adapter report goes straight to the caller's observer, with no merging. The
 * first completed or errored message ends the request. At that point the observer is finished, the
 * actor returns to Idle so it can accept another request, and the parent is told.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SetBroadcast;

internal class ProdComBroadcastSetterActor
    : ProdComExecutorActorBase<ISetBroadcastResult>
{

    public ProdComBroadcastSetterActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSetBroadcastMessage>(ProcessMessage);
    }

    /// <summary>
    /// No progress is merged here; each result takes the Value of the progress in the incoming
    /// message.
    /// </summary>
    private void Busy(IObserver<ISetBroadcastResult> observer)
    {
        Receive<ErroredMessage>(message =>
        {
            observer.OnError(message.Exception);
            // Returning to Idle drops Busy's handlers, so later adapter replies for this request
            // go unhandled.
            Become(() => Idle());
            Parent.Tell(message);
        });

        Receive<AdapterSetBroadcastProgressMessage>(message =>
        {
            var result = new SetBroadcastResult
            {
                Progress = message.Progress.Value,
                Error = message.Error
            };
            observer.OnNext(result);
        });

        Receive<AdapterSetBroadcastCompletedMessage>(message =>
        {
            var result = new SetBroadcastResult
            {
                Progress = message.Progress.Value
            };
            observer.OnNext(result);

            var executedMessage = new ProdComSetBroadcastCompletedMessage(message.Progress);
            // OnNext is sent before OnCompleted because a completed observer takes no further
            // values.
            observer.OnCompleted();
            Become(() => Idle());
            Parent.Tell(executedMessage);
        });
    }

    private void ProcessMessage(ProdComSetBroadcastMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            var submessage = new AdapterSetBroadcastMessage(Self, message.Enabled, message.NodeIds);
                adapterActor.Tell(submessage);
        }
    }
}
