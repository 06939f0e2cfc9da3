using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdCertificateStatus;

/// <summary>
/// Represents a message that indicates that a Certificate status operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusCertificateStatusMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusCertificateStatusMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusCertificateStatusCompletedMessage" /> class.
/// </remarks>
internal class SovdBusCertificateStatusCompletedMessage(IProgress progress) : CompletedMessage(progress);
