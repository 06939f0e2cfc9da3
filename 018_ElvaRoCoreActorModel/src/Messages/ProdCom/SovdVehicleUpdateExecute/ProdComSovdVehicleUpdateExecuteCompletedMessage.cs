/*
 * Signals that a vehicle update execution has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;

internal class ProdComSovdVehicleUpdateExecuteCompletedMessage : CompletedMessage
{
    public ProdComSovdVehicleUpdateExecuteCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
