/*
 * Completion message for a parameter write that only forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters
{
    internal class ProdComWriteParametersCompletedMessage : CompletedMessage
    {
        public ProdComWriteParametersCompletedMessage(IProgress progress) : base(progress)
        {

        }
    }
}
