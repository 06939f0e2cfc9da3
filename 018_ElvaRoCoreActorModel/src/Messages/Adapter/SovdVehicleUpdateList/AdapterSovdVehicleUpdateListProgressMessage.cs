/*
 * Progress report for the vehicle update list operation, typed to IVehicleUpdateListResult. Its
 * constructors take bare progress, progress plus a result, or progress plus an ExceptionBase
 * failure, and each forwards unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateList
{
    internal class AdapterSovdVehicleUpdateListProgressMessage : ProgressMessageBase<IVehicleUpdateListResult>
    {
        public AdapterSovdVehicleUpdateListProgressMessage(IProgress progress) : base(progress) { }
        public AdapterSovdVehicleUpdateListProgressMessage(IProgress progress, IVehicleUpdateListResult result) : base(progress, result) { }
        public AdapterSovdVehicleUpdateListProgressMessage(IProgress progress, ExceptionBase exception) : base(progress, exception) { }
    }
}
