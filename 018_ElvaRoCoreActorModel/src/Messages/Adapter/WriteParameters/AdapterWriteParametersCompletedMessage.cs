/*
 * Signals completion of a write-parameters adapter operation, passing its progress to the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters
{
    internal class AdapterWriteParametersCompletedMessage : CompletedMessage
    {
        public AdapterWriteParametersCompletedMessage(IProgress progress)
            : base(progress)
        {
        }
    }
}
