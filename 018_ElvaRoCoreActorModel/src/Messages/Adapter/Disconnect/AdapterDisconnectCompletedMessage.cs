/*
 * Completion message for an adapter disconnect; it only passes the progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;

internal class AdapterDisconnectCompletedMessage : CompletedMessage
{
    public AdapterDisconnectCompletedMessage(IProgress progress) : base(progress)
    {
    }
}
