/*
 * Deserializes IPrepareOfflineProgress values into the PrepareOfflineProgress class.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class PrepareOfflineProgressConverter : JsonConverterBase<IPrepareOfflineProgress, PrepareOfflineProgress>
  {
  }
}
