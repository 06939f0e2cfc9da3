/*
 * Reads IOperationPackage JSON into OperationPackage objects.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class OperationPackageConverter : JsonConverterBase<IOperationPackage, OperationPackage>
  {
  }
}
