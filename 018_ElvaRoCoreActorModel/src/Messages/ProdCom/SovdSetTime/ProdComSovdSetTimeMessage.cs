/*
 * Executor-side set-time request: it carries an immutable list of adapter actors and the product
 * information, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;

internal class ProdComSovdSetTimeMessage : ExecutorMessageBase<ISetTimeResult>
{
    public ProdComSovdSetTimeMessage(
        IObserver<ISetTimeResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IProductInformation productInformation) : base(observer)
    {
        // Only the adapter list is required; product information may be null.
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IProductInformation ProductInformation { get; }
}
