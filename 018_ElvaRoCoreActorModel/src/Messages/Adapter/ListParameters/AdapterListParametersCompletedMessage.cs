using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;

/// <summary>
/// Represents the completion event of an adapter-level list parameters operation.
/// </summary>
internal class AdapterListParametersCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListParametersCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress.</param>
    public AdapterListParametersCompletedMessage(IProgress progress)
        : base(progress) { }
}
