/*
 * Binds IJ1939Lamp to J1939Lamp through the interface-to-class base converter.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class J1939LampConverter : JsonConverterBase<IJ1939Lamp, J1939Lamp>
  {
  }
}
