using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;

/// <summary>
///     Represents the protocol message used to forward load concepts execution results between the prodcom executor actor and the observing client.
/// </summary>
internal class ProdComLoadConceptsProgressMessage : ProgressMessageBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComLoadConceptsProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    public ProdComLoadConceptsProgressMessage(IProgress progress) : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComLoadConceptsProgressMessage" /> class with the specified error.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="error">The exception produced by load concepts execution.</param>
    public ProdComLoadConceptsProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}
