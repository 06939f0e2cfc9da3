using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdSetTime;

/// <summary>
/// Represents a message that indicates that a Set Time operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusSetTimeMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusSetTimeMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusSetTimeCompletedMessage" /> class.
/// </remarks>
internal class SovdBusSetTimeCompletedMessage(IProgress progress) : CompletedMessage(progress);
