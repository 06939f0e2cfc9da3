using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;

/// <summary>
/// Represents the completion event of an adapter-level broadcast configuration operation.
/// </summary>
internal class AdapterSetBroadcastCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSetBroadcastCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterSetBroadcastCompletedMessage(IProgress progress)
        : base(progress) { }
}
