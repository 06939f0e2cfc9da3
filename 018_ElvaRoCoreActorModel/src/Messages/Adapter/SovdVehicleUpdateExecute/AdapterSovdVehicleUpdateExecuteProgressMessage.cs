/*
 * Progress report for vehicle update execution, typed to IVehicleUpdateExecuteResult. It can be
 * built with bare progress, progress plus a result, or progress plus an ExceptionBase failure, and
 * each argument goes unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute
{
    internal class AdapterSovdVehicleUpdateExecuteProgressMessage : ProgressMessageBase<IVehicleUpdateExecuteResult>
    {
        public AdapterSovdVehicleUpdateExecuteProgressMessage(IProgress progress) : base(progress) { }
        public AdapterSovdVehicleUpdateExecuteProgressMessage(IProgress progress, IVehicleUpdateExecuteResult result) : base(progress, result) { }
        public AdapterSovdVehicleUpdateExecuteProgressMessage(IProgress progress, ExceptionBase exception) : base(progress, exception) { }
    }
}
