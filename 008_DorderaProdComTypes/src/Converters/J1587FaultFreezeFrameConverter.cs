/*
 * Reads IJ1587FaultFreezeFrame JSON objects into J1587FaultFreezeFrame instances.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class J1587FaultFreezeFrameConverter : JsonConverterBase<IJ1587FaultFreezeFrame, J1587FaultFreezeFrame>
  {
  }
}
