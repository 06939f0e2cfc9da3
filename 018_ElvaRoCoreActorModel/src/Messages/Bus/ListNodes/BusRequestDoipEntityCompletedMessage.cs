/*
 * Completion message for a DoIP entity request, passing its IProgress to the CompletedMessage
 * base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusRequestDoipEntityCompletedMessage : CompletedMessage
    {
        public BusRequestDoipEntityCompletedMessage(IProgress progress) : base(progress) { }
    }
}
