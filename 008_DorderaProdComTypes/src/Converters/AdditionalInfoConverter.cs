/*
 * Pairs IAdditionalInfo with AdditionalInfo through JsonConverterBase; the class adds no members.
 */
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class AdditionalInfoConverter : JsonConverterBase<IAdditionalInfo, AdditionalInfo>
    {
    }
}
