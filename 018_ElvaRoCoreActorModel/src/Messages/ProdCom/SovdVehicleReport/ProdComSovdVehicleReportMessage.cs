/*
 * Executor-side vehicle report request: it carries an immutable list of adapter actors and the
 * product information, while ExecutorMessageBase keeps the result observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;

internal class ProdComSovdVehicleReportMessage : ExecutorMessageBase<IVehicleReportResult>
{
    public ProdComSovdVehicleReportMessage(
        IObserver<IVehicleReportResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IProductInformation productInformation) : base(observer)
    {
        // Only the adapter list is checked; product information is stored even when null.
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IProductInformation ProductInformation { get; }
}
