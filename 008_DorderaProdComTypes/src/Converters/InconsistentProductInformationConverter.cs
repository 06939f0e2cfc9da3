/*
 * Deserializes IInconsistentProductInformation values into the InconsistentProductInformation
 * class when reading.
 */
using Dordera.ProdCom.Types.Model.Product;

namespace Dordera.ProdCom.Types.Converters
{
  public class InconsistentProductInformationConverter : JsonConverterBase<IInconsistentProductInformation, InconsistentProductInformation>
  {
  }
}
