/*
 * Signals completion of a vehicle update list adapter operation, forwarding its progress to the
 * base completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateList
{
    internal class AdapterSovdVehicleUpdateListCompletedMessage : CompletedMessage
    {
        public AdapterSovdVehicleUpdateListCompletedMessage(IProgress progress) : base(progress) { }
    }
}
