using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;

/// <summary>
/// Represents a message that indicates that a ResetNode operation has completed.  This is the final message sent to
/// the Mid after handling a <see cref="BusResetNodeMessage" />.
/// This should only be sent as a response to a
/// <see cref="BusResetNodeMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="BusResetNodeCompletedMessage" /> class.
/// </remarks>
internal class BusResetNodeCompletedMessage(IProgress progress) : CompletedMessage(progress);
