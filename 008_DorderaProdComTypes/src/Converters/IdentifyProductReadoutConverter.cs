/*
 * Reads IIdentifyProductReadout JSON objects as IdentifyProductReadout instances.
 */
using Dordera.ProdCom.Types.Model.Product;

namespace Dordera.ProdCom.Types.Converters
{
  public class IdentifyProductReadoutConverter : JsonConverterBase<IIdentifyProductReadout, IdentifyProductReadout>
  {
  }
}
