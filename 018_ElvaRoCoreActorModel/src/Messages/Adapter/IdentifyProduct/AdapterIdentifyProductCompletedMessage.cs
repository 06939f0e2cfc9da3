/*
 * Completion message for product identification; it only passes the progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;

internal class AdapterIdentifyProductCompletedMessage : CompletedMessage
{
    public AdapterIdentifyProductCompletedMessage(IProgress progress) : base(progress)
    {
    }
}
