/*
 * Progress report for the vehicle report operation, typed to IVehicleReportResult. It has
 * constructors for bare progress, progress plus a result, or progress plus an ExceptionBase
 * failure, each passed unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport
{
    internal class AdapterSovdVehicleReportProgressMessage : ProgressMessageBase<IVehicleReportResult>
    {
        public AdapterSovdVehicleReportProgressMessage(IProgress progress) : base(progress) { }
        public AdapterSovdVehicleReportProgressMessage(IProgress progress, IVehicleReportResult result) : base(progress, result) { }
        public AdapterSovdVehicleReportProgressMessage(IProgress progress, ExceptionBase exception) : base(progress, exception) { }
    }
}
