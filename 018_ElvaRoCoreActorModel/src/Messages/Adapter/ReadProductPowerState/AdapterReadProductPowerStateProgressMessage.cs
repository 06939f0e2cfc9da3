using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ReadProductPowerState;

/// <summary>
/// Represents a progress notification message for an adapter-level product power state read operation.
/// </summary>
internal class AdapterReadProductPowerStateProgressMessage : ProgressMessageBase<IProductPowerStateResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterReadProductPowerStateProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    public AdapterReadProductPowerStateProgressMessage(IProgress progress)
        : base(progress) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterReadProductPowerStateProgressMessage"/> class with a value.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="value">The retrieved product power state result.</param>
    public AdapterReadProductPowerStateProgressMessage(IProgress progress, IProductPowerStateResult value)
        : base(progress, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterReadProductPowerStateProgressMessage"/> class with an error.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">The exception that occurred.</param>
    public AdapterReadProductPowerStateProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error) { }
}
