using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;

/// <summary>
/// Represents the completion event of an adapter-level list nodes operation.
/// </summary>
internal class AdapterListNodesCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListNodesCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress.</param>
    public AdapterListNodesCompletedMessage(IProgress progress)
        : base(progress) { }
}
