using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;

/// <summary>
///     Represents the actor model message that initiates listing and reading lamps, like the fault lamps, that are hosted
///     and supported by a specific product.
/// </summary>
/// <param name="productInformation">The product information of the current product.</param>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="adapterActors">A list of adapter actors used to communicate with MVCI interfaces.</param>
internal class ProdComListLampsMessage(IObserver<IListLampsResult> observer, IProductInformation productInformation, ImmutableList<IActorRef> adapterActors) : ExecutorMessageBase<IListLampsResult>(observer)
{
    /// <summary>
    ///     Gets the product information used by the executor actor to resolve product-specific lamp mappings.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation ?? throw new ArgumentNullException(nameof(productInformation));

    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded result.
    /// </summary>
    public ImmutableList<IActorRef> AdapterActors { get; } = adapterActors ?? throw new ArgumentNullException(nameof(adapterActors));
}
