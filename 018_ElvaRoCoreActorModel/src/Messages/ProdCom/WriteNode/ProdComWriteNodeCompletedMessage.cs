/*
 * Completion message for a node write that only forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode
{
    internal class ProdComWriteNodeCompletedMessage : CompletedMessage
    {
        public ProdComWriteNodeCompletedMessage(IProgress progress) : base(progress)
        {

        }
    }
}
