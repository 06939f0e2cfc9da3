using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;

/// <summary>
/// Represents a progress update message for an adapter-level broadcast configuration operation.
/// </summary>
internal class AdapterSetBroadcastProgressMessage : ProgressMessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSetBroadcastProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">An optional error.</param>
    public AdapterSetBroadcastProgressMessage(
        IProgress progress,
        ExceptionBase? error = null)
        : base(progress, error) { }
}
