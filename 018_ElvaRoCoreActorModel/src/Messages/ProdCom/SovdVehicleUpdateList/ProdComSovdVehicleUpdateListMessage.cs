/*
 * Executor-side request to list vehicle updates: it carries an immutable list of adapter actors
 * and the product information, while ExecutorMessageBase keeps the result observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;

internal class ProdComSovdVehicleUpdateListMessage : ExecutorMessageBase<IVehicleUpdateListResult>
{
    public ProdComSovdVehicleUpdateListMessage(
        IObserver<IVehicleUpdateListResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IProductInformation productInformation) : base(observer)
    {
        // Only the adapter list is null-checked; product information may be null.
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IProductInformation ProductInformation { get; }
}
