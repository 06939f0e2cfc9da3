/*
 * Reads a JSON object whose property names are byte keys into a read-only dictionary of J1587
 * units.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587DictionaryUnitConverter : JsonConverterBase<IReadOnlyDictionary<byte, IUnit>>
    {
        protected override IReadOnlyDictionary<byte, IUnit> Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer)
        {
            // An object with no properties yields null, not an empty dictionary.
            if (jObject.Type == JTokenType.None ||
                jObject.Type == JTokenType.Null ||
                jObject.Properties().Count() <= 0)
            {
                return null;
            }

            var returnValue = new Dictionary<byte, IUnit>();

            foreach (var jProperty in jObject.Properties())
            {
                // Names that are not 0–255 integers, such as "256" or "abc", are skipped silently.
                // Names like "1" and "01" both parse to 1, so the second Add throws.
                if (!byte.TryParse(jProperty.Name, out var index)) continue;

                var unit = jProperty.Value.ToObject<Unit>();
                returnValue.Add(index, unit);
            }

            return returnValue;
        }
    }
}
