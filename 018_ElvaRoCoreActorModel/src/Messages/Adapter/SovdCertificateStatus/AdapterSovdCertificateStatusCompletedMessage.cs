using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;

/// <summary>
/// Completion message for an adapter SOVD certificate-status operation.
/// </summary>
internal class AdapterSovdCertificateStatusCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdCertificateStatusCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterSovdCertificateStatusCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
