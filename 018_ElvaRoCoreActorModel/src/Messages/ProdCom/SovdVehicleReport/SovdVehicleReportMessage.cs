/*
 * Requests a vehicle report and carries only the result observer for RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;

internal class SovdVehicleReportMessage : RequestMessageBase<IVehicleReportResult>
{
    public SovdVehicleReportMessage(IObserver<IVehicleReportResult> observer) : base(observer)
    {
    }
}
