using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;

/// <summary>
/// Represents the completion event of an adapter-level list faults operation.
/// </summary>
internal class AdapterListFaultsCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListFaultsCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterListFaultsCompletedMessage(IProgress progress)
        : base(progress) { }
}
