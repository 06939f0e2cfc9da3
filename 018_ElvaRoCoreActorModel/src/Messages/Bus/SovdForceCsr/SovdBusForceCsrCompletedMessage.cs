using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdForceCsr;

/// <summary>
/// Represents a message that indicates that a Force CSR operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusForceCsrMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusForceCsrMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusForceCsrCompletedMessage" /> class.
/// </remarks>
internal class SovdBusForceCsrCompletedMessage(IProgress progress) : CompletedMessage(progress);
