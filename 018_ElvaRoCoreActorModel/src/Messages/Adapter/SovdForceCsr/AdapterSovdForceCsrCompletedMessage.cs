using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdForceCsr;

/// <summary>
/// Completion message for an adapter SOVD CSR forcing operation.
/// </summary>
internal class AdapterSovdForceCsrCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdForceCsrCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterSovdForceCsrCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
