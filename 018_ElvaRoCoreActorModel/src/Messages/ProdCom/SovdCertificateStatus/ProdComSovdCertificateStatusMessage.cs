/*
 * Executor-side certificate status query: it carries an immutable list of adapter actors and the
 * product information, while ExecutorMessageBase keeps the result observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;

internal class ProdComSovdCertificateStatusMessage : ExecutorMessageBase<ICertificateStatusResult>
{
    public ProdComSovdCertificateStatusMessage(
        IObserver<ICertificateStatusResult> observer,
        ImmutableList<IActorRef> adapterActors,
        IProductInformation productInformation) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(adapterActors);

        AdapterActors = adapterActors;
        // Only the adapter list is null-checked; ProductInformation is stored as given and may be
        // null.
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public IProductInformation ProductInformation { get; }
}
