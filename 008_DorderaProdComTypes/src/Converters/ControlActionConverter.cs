/*
 * Parses a JSON array of names case-insensitively and ORs them into one ControlAction value.
 * Non-JValue items are ignored, and Enum.Parse throws on an unknown name.
 */
using System;
using System.Linq;
using Dordera.ProdCom.Types.Model.Parameter;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class ControlActionConverter : JsonConverterEnumBase<ControlAction>
    {
        protected override object DeserializeEnum(JArray jArray)
        {
            // Unlike ConnectionStatusConverter, a missing or empty array gives ReturnControlToNode
            // rather than the enum's default value.
            if (jArray == null || !jArray.Any())
            {
                return ControlAction.ReturnControlToNode;
            }

            return jArray
                .OfType<JValue>()
                .Select(jValue => new { jValue, value = jValue.ToObject<string>() })
                .Select(m => new { m, enumItem = (ControlAction)Enum.Parse(typeof(ControlAction), m.value, true) })
                .Select(m => m.enumItem)
                .Aggregate((item, aggregate) => item | aggregate);
        }
    }
}
