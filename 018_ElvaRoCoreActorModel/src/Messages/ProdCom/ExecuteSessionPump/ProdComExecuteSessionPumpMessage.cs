using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;

/// <summary>
///     Represents the actor model message that initiates maintaining the diagnostic session
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="duration">The duration of the session pump operation.</param>
/// <param name="adapterActors">The adapter actors that will execute the commands.</param>
internal class ProdComExecuteSessionPumpMessage(
    IObserver<IExecuteSessionPumpResult> observer,
    TimeSpan duration,
    IReadOnlyList<IActorRef> adapterActors) : ExecutorMessageBase<IExecuteSessionPumpResult>(observer)
{
    /// <summary>
    ///     Gets the duration that the routine should be executed before it is terminated by the client.
    /// </summary>
    public TimeSpan Duration { get; } = duration;

    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded result.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; } = adapterActors ?? throw new ArgumentNullException(nameof(adapterActors));
}
