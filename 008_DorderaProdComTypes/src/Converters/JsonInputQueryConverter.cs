/*
 * Deserializes IJsonInputQuery values into the concrete JsonInputQuery class.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class JsonInputQueryConverter : JsonConverterBase<IJsonInputQuery, JsonInputQuery>
  {
  }
}
