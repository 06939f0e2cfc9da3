/*
 * Reads IJ1939Lamps JSON objects as J1939Lamps instances.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class J1939LampsConverter : JsonConverterBase<IJ1939Lamps, J1939Lamps>
  {
  }
}
