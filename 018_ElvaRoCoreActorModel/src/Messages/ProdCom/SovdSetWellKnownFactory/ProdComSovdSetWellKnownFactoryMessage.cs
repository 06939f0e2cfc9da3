/*
 * Executor-side request to set a well-known configuration URL: it carries the adapter actors, the
 * URL and the product information, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;

internal class ProdComSovdSetWellKnownFactoryMessage
    : ExecutorMessageBase<ISetWellKnownFactoryResult>
{
    public ProdComSovdSetWellKnownFactoryMessage(
        IObserver<ISetWellKnownFactoryResult> observer,
        ImmutableList<IActorRef> adapterActors,
        string wellKnownConfigUrl,
        IProductInformation productInformation)
        : base(observer)
    {
        ArgumentNullException.ThrowIfNull(adapterActors);
        // ThrowIfNullOrWhiteSpace throws ArgumentNullException for null and ArgumentException for
        // an empty or all-whitespace URL; the URL format itself is not checked here.
        ArgumentException.ThrowIfNullOrWhiteSpace(wellKnownConfigUrl);

        AdapterActors = adapterActors;
        WellKnownConfigUrl = wellKnownConfigUrl;
        ProductInformation = productInformation;
    }

    public ImmutableList<IActorRef> AdapterActors { get; }
    public string WellKnownConfigUrl { get; }
    public IProductInformation ProductInformation { get; }
}
