/*
 * Executor-side request to push vehicle update files: it carries the adapter actors, the files as
 * a read-only list and the product information, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;

internal class ProdComSovdVehicleUpdatePushFilesMessage : ExecutorMessageBase<IFilePushResult>
{
    public ProdComSovdVehicleUpdatePushFilesMessage(
        IObserver<IFilePushResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IReadOnlyList<ISovdVehicleUpdatePushFile> files,
        IProductInformation productInformation) : base(observer)
    {
        // The adapter and file lists must be non-null, though either may be empty; product
        // information is stored unchecked.
        ArgumentNullException.ThrowIfNull(adapterActors);
        ArgumentNullException.ThrowIfNull(files);

        AdapterActors = adapterActors;
        Files = files;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IReadOnlyList<ISovdVehicleUpdatePushFile> Files { get; }
    public IProductInformation ProductInformation { get; }
}
