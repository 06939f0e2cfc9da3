/*
 * Signals completion of a vehicle update file push adapter operation, forwarding its progress to
 * the base completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles
{
    internal class AdapterSovdVehicleUpdatePushFilesCompletedMessage : CompletedMessage
    {
        public AdapterSovdVehicleUpdatePushFilesCompletedMessage(IProgress progress) : base(progress) { }
    }
}
