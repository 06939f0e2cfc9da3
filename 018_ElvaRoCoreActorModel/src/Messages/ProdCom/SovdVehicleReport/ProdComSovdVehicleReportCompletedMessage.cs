/*
 * Signals that a vehicle report operation has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;

internal class ProdComSovdVehicleReportCompletedMessage : CompletedMessage
{
    public ProdComSovdVehicleReportCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
