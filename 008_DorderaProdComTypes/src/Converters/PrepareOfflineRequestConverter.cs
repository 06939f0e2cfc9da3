/*
 * Binds IPrepareOfflineRequest to PrepareOfflineRequest for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class PrepareOfflineRequestConverter : JsonConverterBase<IPrepareOfflineRequest, PrepareOfflineRequest>
  {
  }
}
