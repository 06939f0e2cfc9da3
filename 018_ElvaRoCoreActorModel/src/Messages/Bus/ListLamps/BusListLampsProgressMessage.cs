using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;

/// <summary>
///     Message containing response message from bus for list lamps request.
/// </summary>
internal class BusListLampsProgressMessage : ProgressMessageBase<IListLampsResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">
    ///     The progress reporting the current state of the body control module.
    /// </param>
    public BusListLampsProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">
    ///     The progress reporting the current state of the body control module.
    /// </param>
    /// <param name="result">The result.</param>
    public BusListLampsProgressMessage(IProgress progress, IListLampsResult result)
        : base(progress, result)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsProgressMessage" /> class.
    /// </summary>
    /// <param name="progress">
    ///     The progress reporting the current state of the body control module.
    /// </param>
    /// <param name="error">The error.</param>
    public BusListLampsProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error)
    {
    }
}
