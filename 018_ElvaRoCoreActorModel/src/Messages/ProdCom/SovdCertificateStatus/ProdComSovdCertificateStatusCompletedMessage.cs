/*
 * Signals that a SOVD certificate status query has finished and hands progress to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;

internal class ProdComSovdCertificateStatusCompletedMessage : CompletedMessage
{
    public ProdComSovdCertificateStatusCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
