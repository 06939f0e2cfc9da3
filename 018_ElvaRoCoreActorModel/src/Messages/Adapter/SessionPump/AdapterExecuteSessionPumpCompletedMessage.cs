using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;

/// <summary>
/// Represents the completion event of an adapter-level session pump operation.
/// </summary>
internal class AdapterExecuteSessionPumpCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterExecuteSessionPumpCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterExecuteSessionPumpCompletedMessage(IProgress progress)
        : base(progress) { }
}
