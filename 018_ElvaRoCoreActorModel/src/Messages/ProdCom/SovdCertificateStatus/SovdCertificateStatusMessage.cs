/*
 * Requests a certificate status query; it carries only the result observer, which
 * RequestMessageBase keeps.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;

internal class SovdCertificateStatusMessage : RequestMessageBase<ICertificateStatusResult>
{
    public SovdCertificateStatusMessage(IObserver<ICertificateStatusResult> observer) : base(observer)
    {
    }
}
