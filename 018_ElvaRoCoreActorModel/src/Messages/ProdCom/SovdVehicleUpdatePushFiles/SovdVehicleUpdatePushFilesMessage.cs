/*
 * Requests that the given vehicle update files be pushed; the array must not be null, and the
 * property holds that same array reference rather than a copy.
 */
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;

internal class SovdVehicleUpdatePushFilesMessage : RequestMessageBase<IFilePushResult>
{
    public SovdVehicleUpdatePushFilesMessage(
        IObserver<IFilePushResult> observer,
        ISovdVehicleUpdatePushFile[] files) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(files);

        Files = files;
    }

    public ISovdVehicleUpdatePushFile[] Files { get; }
}
