using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;

/// <summary>
///     Represents the protocol message used to forward monitor parameter execution results between the prodcom executor
///     actor and the observing client.
/// </summary>
internal class ProdComMonitorParametersProgressMessage : ProgressMessageBase<IListParametersResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComMonitorParametersProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    public ProdComMonitorParametersProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComMonitorParametersProgressMessage" /> class with the specified
    ///     success value.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="value">The successful list parameters result.</param>
    public ProdComMonitorParametersProgressMessage(IProgress progress, IListParametersResult value)
        : base(progress, value)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComMonitorParametersProgressMessage" /> class with the specified
    ///     error.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="error">The exception produced by monitor parameter execution.</param>
    public ProdComMonitorParametersProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error)
    {
    }
}
