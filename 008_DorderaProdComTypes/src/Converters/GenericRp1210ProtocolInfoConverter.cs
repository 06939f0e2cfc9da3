/*
 * Reads IGenericRp1210ProtocolInfo JSON objects into GenericRp1210ProtocolInfo instances.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace Dordera.ProdCom.Types.Converters
{
  public class GenericRp1210ProtocolInfoConverter : JsonConverterBase<IGenericRp1210ProtocolInfo, GenericRp1210ProtocolInfo>
  {
  }
}
