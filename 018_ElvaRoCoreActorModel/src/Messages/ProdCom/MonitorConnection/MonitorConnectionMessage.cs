using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;

/// <summary>
///     Represents the protocol message used to send the connection monitoring to the prodcom executor actor.
/// </summary>
/// <param name="observer">The observer to notify about the result of the message.</param>
internal class MonitorConnectionMessage(IObserver<IMonitorConnectionResult> observer) : RequestMessageBase<IMonitorConnectionResult>(observer)
{
}
