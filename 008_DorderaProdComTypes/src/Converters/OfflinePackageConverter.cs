/*
 * Deserializes IOfflinePackage values into the concrete OfflinePackage class.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class OfflinePackageConverter : JsonConverterBase<IOfflinePackage, OfflinePackage>
  {
  }
}
