/*
 * Deserializes IPackageManagerResponse values as PackageManagerResponse instances.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class PackageManagerResponseConverter : JsonConverterBase<IPackageManagerResponse, PackageManagerResponse>
  {
  }
}
