/*
 * Completion message for reading the product power state, passing its IProgress to the
 * CompletedMessage base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState
{
    internal class BusReadProductPowerStateCompletedMessage : CompletedMessage
    {
        public BusReadProductPowerStateCompletedMessage(IProgress progress) : base(progress) { }
    }
}
