using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;

/// <summary>
///     Represents the protocol message used to forward execute routine results between the prodcom executor actor and the
///     observing client.
/// </summary>
internal class ProdComExecuteRoutineProgressMessage : ProgressMessageBase<IExecuteRoutineResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComExecuteRoutineProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    public ProdComExecuteRoutineProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComExecuteRoutineProgressMessage" /> class with the specified
    ///     success value.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="value">The successful execute routine result.</param>
    public ProdComExecuteRoutineProgressMessage(IProgress progress, IExecuteRoutineResult value)
        : base(progress, value)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComExecuteRoutineProgressMessage" /> class with the specified
    ///     error.
    /// </summary>
    /// <param name="progress">The action progress tracker associated with this message.</param>
    /// <param name="error">The exception produced by routine execution.</param>
    public ProdComExecuteRoutineProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error)
    {
    }
}
