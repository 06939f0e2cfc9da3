/*
 * Signals that listing vehicle updates has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;

internal class ProdComSovdVehicleUpdateListCompletedMessage : CompletedMessage
{
    public ProdComSovdVehicleUpdateListCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
