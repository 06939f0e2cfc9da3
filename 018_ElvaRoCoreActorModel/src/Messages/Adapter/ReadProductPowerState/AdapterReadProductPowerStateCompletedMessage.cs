using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ReadProductPowerState;

/// <summary>
/// Represents the completion event of an adapter-level product power state read operation.
/// </summary>
internal class AdapterReadProductPowerStateCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterReadProductPowerStateCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterReadProductPowerStateCompletedMessage(IProgress progress)
        : base(progress) { }
}
