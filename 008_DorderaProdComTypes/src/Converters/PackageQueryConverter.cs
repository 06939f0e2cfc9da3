/*
 * Binds IPackageQuery to the PackageQuery class for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class PackageQueryConverter : JsonConverterBase<IPackageQuery, PackageQuery>
  {
  }
}
