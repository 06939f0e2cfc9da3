/*
 * Completion message for a node-listing run, carrying only the IProgress handed to its
 * CompletedMessage base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusListNodesCompletedMessage : CompletedMessage
    {
        public BusListNodesCompletedMessage(IProgress progress) : base(progress) { }
    }
}
