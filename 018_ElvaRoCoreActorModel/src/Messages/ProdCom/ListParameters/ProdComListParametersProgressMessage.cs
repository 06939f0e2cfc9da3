using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;

/// <summary>
///     Represents the protocol message used to forward list parameter results between the prodcom executor actor and the
///     observing client.
/// </summary>
internal class ProdComListParametersProgressMessage : ProgressMessageBase<IListParametersResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListParametersProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    public ProdComListParametersProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListParametersProgressMessage" /> class with the specified
    ///     success value.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="value">The successful list parameters result.</param>
    public ProdComListParametersProgressMessage(IProgress progress, IListParametersResult value)
        : base(progress, value)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListParametersProgressMessage" /> class with the specified
    ///     error.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="error">The exception produced by list parameter execution.</param>
    public ProdComListParametersProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error)
    {
    }
}
