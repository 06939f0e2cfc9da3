using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.LoadConcepts;

/// <summary>
///     Represents the actor model message that initiates loading the concepts for a specific user language and
///     network connectivity type.
/// </summary>
/// <param name="userLanguage">The preferred language for the load concepts request.</param>
/// <param name="internetConnectivity">The type of network connectivity used for loading the concepts.</param>
/// <param name="chassisIdentifier">The identification code of the chassis or module</param>
internal class ProdComLoadConceptsMessage(
    string userLanguage,
    InternetConnectivityType internetConnectivity,
    IChassisIdentifier chassisIdentifier) : MessageBase
{
    /// <summary>
    ///     The preferred language for the load concepts request.
    /// </summary>
    public string UserLanguage { get; } = userLanguage;

    /// <summary>
    ///     The type of network connectivity used for loading the concepts.
    /// </summary>
    public InternetConnectivityType InternetConnectivity { get; } = internetConnectivity;

    /// <summary>
    ///     The identification code of the chassis or module
    /// </summary>
    public IChassisIdentifier ChassisIdentifier { get; } = chassisIdentifier;
}
