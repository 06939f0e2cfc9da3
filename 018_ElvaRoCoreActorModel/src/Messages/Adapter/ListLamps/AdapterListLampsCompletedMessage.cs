using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;

/// <summary>
/// Represents the completion event of an adapter-level list lamps operation.
/// </summary>
internal class AdapterListLampsCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListLampsCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterListLampsCompletedMessage(IProgress progress)
        : base(progress) { }
}
