/*
 * Executor-side forced CSR request: it carries an immutable list of adapter actors, the Ecus
 * strings and the product information, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;

internal class ProdComSovdForceCsrMessage : ExecutorMessageBase<IForceCsrResult>
{
    public ProdComSovdForceCsrMessage(
        IObserver<IForceCsrResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IReadOnlyList<string> ecus,
        IProductInformation productInformation) : base(observer)
    {
        // Only the adapter actors are checked; Ecus and ProductInformation are stored as given,
        // including null.
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
        Ecus = ecus;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IReadOnlyList<string> Ecus { get; }
    public IProductInformation ProductInformation { get; }
}
