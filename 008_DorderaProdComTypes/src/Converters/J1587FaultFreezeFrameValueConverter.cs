/*
 * Deserializes IJ1587FaultFreezeFrameValue values as J1587FaultFreezeFrameValue objects.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class J1587FaultFreezeFrameValueConverter : JsonConverterBase<IJ1587FaultFreezeFrameValue, J1587FaultFreezeFrameValue>
  {
  }
}
