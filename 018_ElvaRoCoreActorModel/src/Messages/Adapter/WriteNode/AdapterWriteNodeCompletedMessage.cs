/*
 * Signals completion of a write-node adapter operation, passing its progress to the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode
{
    internal class AdapterWriteNodeCompletedMessage : CompletedMessage
    {
        public AdapterWriteNodeCompletedMessage(IProgress progress)
            : base(progress)
        { }
    }
}
