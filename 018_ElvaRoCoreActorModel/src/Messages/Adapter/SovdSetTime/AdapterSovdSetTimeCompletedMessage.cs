using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetTime;

/// <summary>
/// Completion message for adapter SOVD set time operation.
/// </summary>
internal class AdapterSovdSetTimeCompletedMessage : CompletedMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdSetTimeCompletedMessage"/> class.
    /// </summary>
    /// <param name="progress">The completed progress tracker.</param>
    public AdapterSovdSetTimeCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
