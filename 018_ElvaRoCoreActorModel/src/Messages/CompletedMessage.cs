/*
 * Message that reports completion together with the progress object passed in, which may be null.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal class CompletedMessage : MessageBase
    {
        public CompletedMessage(IProgress progress)
        {
            this.Progress = progress;
        }

        public IProgress Progress { get; }
    }
}
