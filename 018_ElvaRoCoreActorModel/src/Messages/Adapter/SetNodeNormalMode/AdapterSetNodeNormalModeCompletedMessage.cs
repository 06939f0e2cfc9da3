/*
 * Marks the end of a set-node-normal-mode operation, handing its final progress to the
 * completed-message base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;

internal class AdapterSetNodeNormalModeCompletedMessage : CompletedMessage
{
    public AdapterSetNodeNormalModeCompletedMessage(IProgress progress) : base(progress) { }
}
