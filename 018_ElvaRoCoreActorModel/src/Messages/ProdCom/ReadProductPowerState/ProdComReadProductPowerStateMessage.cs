/*
 * Executor-side form of the power-state read: ExecutorMessageBase keeps the result observer, and
 * this message adds the adapter actor references to contact.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;

internal class ProdComReadProductPowerStateMessage : ExecutorMessageBase<IProductPowerStateResult>
{
    public ProdComReadProductPowerStateMessage(
        IObserver<IProductPowerStateResult> observer,
        IReadOnlyList<IActorRef> adapterActors) : base(observer)
    {
        // A null list throws ArgumentNullException; an empty list is accepted.
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
    }

    public IReadOnlyList<IActorRef> AdapterActors { get; }
}
