/*
 * Binds IOperation to Operation through the shared base converter.
 */
using Dordera.ProdCom.Types.Model.Vswd;

namespace Dordera.ProdCom.Types.Converters
{
  public class OperationConverter : JsonConverterBase<IOperation, Operation>
  {
  }
}
