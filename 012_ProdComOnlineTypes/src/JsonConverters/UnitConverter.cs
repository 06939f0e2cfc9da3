/*
 * Reads the UnitType member of the JSON object and converts the object to Iso14229Unit or
 * J1587Unit to match.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Value;

using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// Unit JSON converter
/// </summary>
public class UnitConverter : JsonConverterBase<IUnit>
{
    protected override IUnit Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        // A missing UnitType member throws here, before any conversion.
        var unitType = RetrieveEnum<UnitType>(jObject, memberNames, nameof(UnitType));

        switch (unitType)
        {
            case UnitType.Iso14229:
                // Converted without the supplied serializer, so its converters are not applied.
                return jObject.ToObject<Iso14229Unit>();

            case UnitType.J1587:
                return jObject.ToObject<J1587Unit>();

            // Any other UnitType value throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException(nameof(unitType), $"{unitType}");
        }
    }
}
