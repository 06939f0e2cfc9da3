/*
 * Message that reports a cancellation together with the progress object passed in, which may be
 * null.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal class CancelledMessage : MessageBase
    {
        public CancelledMessage(IProgress progress)
        {
            this.Progress = progress;
        }

        public IProgress Progress { get; }
    }
}
