/*
 * Signals completion of a vehicle update execution adapter operation, forwarding its progress to
 * the base completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute
{
    internal class AdapterSovdVehicleUpdateExecuteCompletedMessage : CompletedMessage
    {
        public AdapterSovdVehicleUpdateExecuteCompletedMessage(IProgress progress) : base(progress) { }
    }
}
