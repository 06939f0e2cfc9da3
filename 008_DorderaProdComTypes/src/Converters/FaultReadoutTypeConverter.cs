/*
 * Reads a JSON array of enum names into one FaultReadoutType by parsing each name
 * case-insensitively and combining them with bitwise OR; a null or empty array yields Unknown.
 */
using System.Linq;
using Dordera.ProdCom.Types.Model.Fault;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class FaultReadoutTypeConverter : JsonConverterEnumBase<FaultReadoutType>
  {
    protected override object DeserializeEnum(JArray jArray)
    {
      // Enum.Parse throws on any element text that FaultReadoutType does not define.
      return jArray == null || !jArray.Any()
        ? FaultReadoutType.Unknown
        : jArray
          .OfType<JValue>()
          .Select(jValue => new { jValue, value = jValue.ToObject<string>() })
          .Select(m => new { m, enumItem = (FaultReadoutType)System.Enum.Parse(typeof(FaultReadoutType), m.value, true) })
          .Select(m => m.enumItem)
          .Aggregate((item, aggregate) => item | aggregate);
    }
  }
}
