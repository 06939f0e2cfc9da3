/*
 * Signals that a set-well-known-factory adapter operation has finished, passing its progress
 * straight to the base completion message.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory
{
    internal class AdapterSovdSetWellKnownFactoryCompletedMessage : CompletedMessage
    {
        public AdapterSovdSetWellKnownFactoryCompletedMessage(IProgress progress) : base(progress) { }
    }
}
