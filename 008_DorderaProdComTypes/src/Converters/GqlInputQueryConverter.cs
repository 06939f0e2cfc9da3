/*
 * Deserializes IGqlInputQuery values into the concrete GqlInputQuery class.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class GqlInputQueryConverter : JsonConverterBase<IGqlInputQuery, GqlInputQuery>
  {
  }
}
