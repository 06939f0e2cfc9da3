/*
 * Binds IFaultStatusByte to the FaultStatusByte class for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class FaultStatusByteConverter : JsonConverterBase<IFaultStatusByte, FaultStatusByte>
  {
  }
}
