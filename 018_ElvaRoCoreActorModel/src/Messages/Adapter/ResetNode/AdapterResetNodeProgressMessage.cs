using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;

/// <summary>
/// Represents a progress update message for an adapter-level reset operation.
/// </summary>
internal class AdapterResetNodeProgressMessage : ProgressMessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterResetNodeProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">An optional error.</param>
    public AdapterResetNodeProgressMessage(
        IProgress progress,
        ExceptionBase? error = null)
        : base(progress, error) { }
}
