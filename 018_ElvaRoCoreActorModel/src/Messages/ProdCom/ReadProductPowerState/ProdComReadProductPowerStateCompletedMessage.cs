/*
 * Signals that a product power-state read has finished and hands the progress object to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;

internal class ProdComReadProductPowerStateCompletedMessage : CompletedMessage
{
    public ProdComReadProductPowerStateCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
