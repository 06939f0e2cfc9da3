/*
 * Executor-side request to execute a vehicle update package: it carries the adapter actors, the
 * package id and the product information, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;

internal class ProdComSovdVehicleUpdateExecuteMessage : ExecutorMessageBase<IVehicleUpdateExecuteResult>
{
    public ProdComSovdVehicleUpdateExecuteMessage(
        IObserver<IVehicleUpdateExecuteResult> observer,
        ImmutableList<IActorRef> adapterActors,
        string updatePackageId,
        IProductInformation productInformation) : base(observer)
    {
        // The adapter list and the package id must be non-null, but an empty package id passes;
        // product information is not checked.
        ArgumentNullException.ThrowIfNull(adapterActors);
        ArgumentNullException.ThrowIfNull(updatePackageId);

        AdapterActors = adapterActors;
        UpdatePackageId = updatePackageId;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public string UpdatePackageId { get; }
    public IProductInformation ProductInformation { get; }
}
