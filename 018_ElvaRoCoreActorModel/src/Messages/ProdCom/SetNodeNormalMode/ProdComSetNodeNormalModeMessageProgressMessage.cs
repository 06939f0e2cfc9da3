/*
 * Reports normal-mode progress through the non-generic ProgressMessageBase and carries only the
 * progress object.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;

internal class ProdComSetNodeNormalModeMessageProgressMessage : ProgressMessageBase
{
    public ProdComSetNodeNormalModeMessageProgressMessage(IProgress progress)
        : base(progress)
    {
    }
}
