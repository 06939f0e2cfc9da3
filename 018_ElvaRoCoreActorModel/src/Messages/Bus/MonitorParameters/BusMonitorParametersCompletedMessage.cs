/*
 * Completion message for parameter monitoring, passing its IProgress to the CompletedMessage base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal class BusMonitorParametersCompletedMessage : CompletedMessage
    {
        public BusMonitorParametersCompletedMessage(IProgress progress) : base(progress) { }
    }
}
