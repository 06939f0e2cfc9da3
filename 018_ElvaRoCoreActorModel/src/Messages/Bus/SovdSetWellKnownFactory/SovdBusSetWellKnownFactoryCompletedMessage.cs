using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdSetWellKnownFactory;

/// <summary>
/// Represents a message that indicates that a Set Well-Known Factory operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusSetWellKnownFactoryMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusSetWellKnownFactoryMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusSetWellKnownFactoryCompletedMessage" /> class.
/// </remarks>
internal class SovdBusSetWellKnownFactoryCompletedMessage(IProgress progress) : CompletedMessage(progress);
