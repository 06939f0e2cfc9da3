/*
 * Certificate status outcomes: Ok=0, which is the default value, and Nok=1.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler
{
    public enum CertificateStatusEnum
    {
        Ok,
        Nok
    }
}
