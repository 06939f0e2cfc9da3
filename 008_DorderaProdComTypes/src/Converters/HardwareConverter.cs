/*
 * Maps IHardware JSON onto Hardware objects using the shared base converter.
 */
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Converters
{
  public class HardwareConverter : JsonConverterBase<IHardware, Hardware>
  {
  }
}
