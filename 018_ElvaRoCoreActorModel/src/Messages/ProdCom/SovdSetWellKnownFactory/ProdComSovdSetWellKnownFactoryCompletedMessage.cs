/*
 * Signals that setting the well-known factory configuration has finished and passes progress to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;

internal class ProdComSovdSetWellKnownFactoryCompletedMessage : CompletedMessage
{
    public ProdComSovdSetWellKnownFactoryCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
