using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;

/// <summary>
/// Represents a progress update message for an adapter-level session pump operation.
/// </summary>
internal class AdapterExecuteSessionPumpProgressMessage : ProgressMessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterExecuteSessionPumpProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">An optional error.</param>
    public AdapterExecuteSessionPumpProgressMessage(
        IProgress progress,
        ExceptionBase? error = null)
        : base(progress, error) { }
}
