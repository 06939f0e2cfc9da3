/*
 * Reports progress of a set-node-normal-mode operation, carrying only a progress state and no
 * result or error.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;

internal class AdapterSetNodeNormalModeProgressMessage : ProgressMessageBase
{
    public AdapterSetNodeNormalModeProgressMessage(IProgress progress) : base(progress) { }
}
