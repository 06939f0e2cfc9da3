using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;

/// <summary>
///     Represents the protocol message used to forward download metadata execution results between the prodcom executor actor and the observing client.
/// </summary>
internal class ProdComDownloadMetadataProgressMessage : ProgressMessageBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComDownloadMetadataProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    public ProdComDownloadMetadataProgressMessage(IProgress progress) : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComDownloadMetadataProgressMessage" /> class with the specified error.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="error">The exception produced by download metadata execution.</param>
    public ProdComDownloadMetadataProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}
