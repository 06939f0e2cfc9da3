using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Message containing response from each pcm node
///     when it has completed freeze frame extraction
/// </summary>
internal class J1587BusReadFreezeFrameCompletedMessage : CompletedMessage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="J1587BusReadFreezeFrameCompletedMessage" /> class.
    /// </summary>
    /// <param name="progress">
    ///     The progress.
    /// </param>
    public J1587BusReadFreezeFrameCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
