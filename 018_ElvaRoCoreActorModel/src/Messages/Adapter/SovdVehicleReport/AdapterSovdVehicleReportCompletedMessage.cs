/*
 * Signals completion of a vehicle report adapter operation, forwarding its progress to the base
 * completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport
{
    internal class AdapterSovdVehicleReportCompletedMessage : CompletedMessage
    {
        public AdapterSovdVehicleReportCompletedMessage(IProgress progress) : base(progress) { }
    }
}
