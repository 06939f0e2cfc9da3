using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;

/// <summary>
///     Represents the actor model message that initiates maintaining the diagnostic session
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="duration">The duration of the session pump operation.</param>
internal class ExecuteSessionPumpMessage(IObserver<IExecuteSessionPumpResult> observer, TimeSpan duration) : RequestMessageBase<IExecuteSessionPumpResult>(observer)
{
    /// <summary>
    ///     Gets the duration that the routine should be executed before it is terminated by the client.
    /// </summary>
    public TimeSpan Duration { get; } = duration;
}
