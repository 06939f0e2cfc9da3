/*
 * Maps IJ1587FaultFreezeFrameData onto the J1587FaultFreezeFrameData class when deserializing.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class J1587FaultFreezeFrameDataConverter : JsonConverterBase<IJ1587FaultFreezeFrameData, J1587FaultFreezeFrameData>
  {
  }
}
