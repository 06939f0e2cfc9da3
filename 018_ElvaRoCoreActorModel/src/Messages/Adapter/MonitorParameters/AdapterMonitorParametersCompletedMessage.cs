using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;

/// <summary>
/// Represents the completion event of an adapter-level parameter monitoring operation.
/// </summary>
internal class AdapterMonitorParametersCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorParametersCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress state.</param>
    public AdapterMonitorParametersCompletedMessage(IProgress progress)
        : base(progress) { }
}
