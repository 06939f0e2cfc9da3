/*
 * Pairs ICertificateStatusDetails with CertificateStatusDetails through JsonConverterBase; no
 * members of its own.
 */
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;

namespace Dordera.ProdCom.Types.Converters
{
    public class CertificateStatusDetailsConverter : JsonConverterBase<ICertificateStatusDetails, CertificateStatusDetails>
    {
    }
}
