/*
 * Progress report for pushing vehicle update files, typed to IFilePushResult. It accepts bare
 * progress, progress plus a result, or progress plus an ExceptionBase failure, each forwarded
 * unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles
{
    internal class AdapterSovdVehicleUpdatePushFilesProgressMessage : ProgressMessageBase<IFilePushResult>
    {
        public AdapterSovdVehicleUpdatePushFilesProgressMessage(IProgress progress) : base(progress) { }
        public AdapterSovdVehicleUpdatePushFilesProgressMessage(IProgress progress, IFilePushResult result) : base(progress, result) { }
        public AdapterSovdVehicleUpdatePushFilesProgressMessage(IProgress progress, ExceptionBase exception) : base(progress, exception) { }
    }
}
