/*
 * Signals that a broadcast setting change has finished and hands progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;

internal class ProdComSetBroadcastCompletedMessage : CompletedMessage
{
    public ProdComSetBroadcastCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
