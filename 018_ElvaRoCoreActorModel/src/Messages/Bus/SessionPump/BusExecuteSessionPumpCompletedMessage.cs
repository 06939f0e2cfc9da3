using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;

/// <summary>
/// Represents a message that indicates that a Session Pump Execute operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="BusExecuteSessionPumpMessage" />.  This should only be sent as a response to a
/// <see cref="BusExecuteSessionPumpMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="BusExecuteSessionPumpCompletedMessage" /> class.
/// </remarks>
internal class BusExecuteSessionPumpCompletedMessage(IProgress progress) : CompletedMessage(progress);
