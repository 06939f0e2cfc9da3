using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;

/// <summary>
/// Represents a progress update emitted during an adapter SOVD certificate-status operation.
/// </summary>
internal class AdapterSovdCertificateStatusProgressMessage : ProgressMessageBase<ICertificateStatusResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdCertificateStatusProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    public AdapterSovdCertificateStatusProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdCertificateStatusProgressMessage"/> class with an operation result.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="result">The operation result associated with the progress update.</param>
    public AdapterSovdCertificateStatusProgressMessage(IProgress progress, ICertificateStatusResult result)
        : base(progress, result)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdCertificateStatusProgressMessage"/> class with an exception.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="exception">The exception raised by the actor operation.</param>
    public AdapterSovdCertificateStatusProgressMessage(IProgress progress, ExceptionBase exception)
        : base(progress, exception)
    {
    }
}
