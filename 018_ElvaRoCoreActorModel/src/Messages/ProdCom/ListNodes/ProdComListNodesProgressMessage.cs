using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;

/// <summary>
///     Represents the protocol message used to forward list nodes results between the prodcom executor actor and the
///     observing client.
/// </summary>
internal class ProdComListNodesProgressMessage : ProgressMessageBase<IListNodesResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListNodesProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">The action progress object which tells the value/error and the completion status of the action.</param>
    public ProdComListNodesProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListNodesProgressMessage" /> class with the specified success
    ///     value.
    /// </summary>
    /// <param name="progress">The action progress object which tells the value/error and the completion status of the action.</param>
    /// <param name="value">The successful list nodes result.</param>
    public ProdComListNodesProgressMessage(IProgress progress, IListNodesResult value)
        : base(progress, value)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProdComListNodesProgressMessage" /> class with the specified error.
    /// </summary>
    /// <param name="progress">The action progress object which tells the value/error and the completion status of the action.</param>
    /// <param name="error">The exception produced by list nodes execution.</param>
    public ProdComListNodesProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error)
    {
    }
}
