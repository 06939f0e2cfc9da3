/*
 * Sits under every ProdCom executor actor and records two facts about each incoming message before
 * normal dispatch: the observer carried by any ExecutorMessageBase<TResult>, and whether a
 * disconnect message has arrived. When the actor stops after such a disconnect, the last recorded
 * observer receives a DisconnectionOnGoingException, so a caller waiting on an operation still
 * gets an error. Subclasses read the recorded observer through Observer.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.ProdCom;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom;

internal abstract class ProdComExecutorActorBase<TResult> : ProdComActorBase
{
    /// <summary>
    /// Once set, this flag stays true for the actor's lifetime.
    /// </summary>
    private bool isDisconnecting { get; set; } = false;

    /// <summary>
    /// Overwritten by each executor message, so it always holds the most recent request's observer.
    /// </summary>
    protected IObserver<TResult>? Observer { get; set; } = null;

    /// <summary>
    /// Runs before the registered Receive handlers, so both fields are already updated when a
    /// handler sees the same message.
    /// </summary>
    protected override bool AroundReceive(Receive receive, object message)
    {
        if (message is ExecutorMessageBase<TResult> executorMessage)
        {
            Observer = executorMessage.Observer;
        }

        if (message is ProdComMonitorConnectionDisconnectMessage)
        {
            isDisconnecting = true;
        }

        return base.AroundReceive(receive, message);
    }

    protected override void PostStop()
    {
        if (isDisconnecting)
        {
            // Null-conditional: if no executor message ever arrived, nothing is reported.
            Observer?.OnError(new DisconnectionOnGoingException());
        }
        base.PostStop();
    }

    protected ProdComExecutorActorBase() : base() { }
}
