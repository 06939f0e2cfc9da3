/*
 * Turns a JSON array of enum names into one ConnectionStatus flags value by parsing each name and
 * OR-ing the results together.
 */
using System;
using System.Linq;
using Dordera.ProdCom.Types.Model.Connection;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class ConnectionStatusConverter : JsonConverterEnumBase<ConnectionStatus>
    {
        protected override object DeserializeEnum(JArray jArray)
        {
            // A missing or empty array gives the default enum value.
            if (jArray == null || !jArray.Any())
            {
                return default(ConnectionStatus);
            }

            // Non-JValue items are skipped. Each string is parsed case-insensitively by
            // Enum.Parse, which throws for an unknown name. The values are combined with bitwise
            // OR, so two names give the union of their flags.
            return jArray
                .OfType<JValue>()
                .Select(jValue => new { jValue, value = jValue.ToObject<string>() })
                .Select(m => new { m, enumItem = (ConnectionStatus)Enum.Parse(typeof(ConnectionStatus), m.value, true) })
                .Select(m => m.enumItem)
                .Aggregate((item, aggregate) => item | aggregate);
        }
    }
}
