using Akka.Actor;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the actor model message that initiates the product identification process in the prodCom executor actor.
/// </summary>
/// <param name="adapterActors">A list of adapter actors used to communicate with MVCI interfaces.</param>
/// <param name="chassisIdentifier">The identification code of the chassis or module</param>
internal class ProdComIdentifyProductMessage(IReadOnlyList<IActorRef> adapterActors, IChassisIdentifier? chassisIdentifier = null) : MessageBase
{
    /// <summary>
    ///     A list of adapter actors used to communicate with MVCI interfaces.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; } = adapterActors ?? throw new ArgumentNullException(nameof(adapterActors));

    /// <summary>
    ///     The identification code of the chassis or module
    /// </summary>
    public IChassisIdentifier? ChassisIdentifier { get; } = chassisIdentifier;
}
