/*
 * Binds IGenericRp1210DeviceInfo to GenericRp1210DeviceInfo for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace Dordera.ProdCom.Types.Converters
{
  public class GenericRp1210DeviceInfoConverter : JsonConverterBase<IGenericRp1210DeviceInfo, GenericRp1210DeviceInfo>
  {
  }
}
