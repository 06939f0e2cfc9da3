using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;

/// <summary>
/// Represents a message that indicates that a <see cref="BusSetBroadcastMessage" /> has completed.  This is the
/// final message sent to the Mid after handling a <see cref="BusSetBroadcastMessage" />.  This should only be sent as a
/// response to a <see cref="BusSetBroadcastMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="BusSetBroadcastCompletedMessage" /> class.
/// </remarks>
internal class BusSetBroadcastCompletedMessage(IProgress progress) : CompletedMessage(progress);
