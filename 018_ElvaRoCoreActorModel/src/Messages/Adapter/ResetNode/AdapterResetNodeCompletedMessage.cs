using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;

/// <summary>
/// Represents the completion event of an adapter-level reset operation.
/// </summary>
internal class AdapterResetNodeCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterResetNodeCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterResetNodeCompletedMessage(IProgress progress)
        : base(progress) { }
}
