/*
 * Turns a JSON array of names into one VehiclePowerState value by combining the parsed members.
 */
using System;
using System.Linq;
using Dordera.ProdCom.Types.Model.Parameter;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class VehiclePowerStateConverter : JsonConverterEnumBase<VehiclePowerState>
{
    /// <inheritdoc />
    protected override object DeserializeEnum(JArray jArray)
    {
        // A null or empty array is read as Unknown rather than failing.
        if (jArray == null || !jArray.Any())
        {
            // Elements that are not plain values are skipped; each remaining string is parsed
            // ignoring case (Enum.Parse throws on an unknown name), then all results are combined
            // with bitwise OR into one value.
            return VehiclePowerState.Unknown;
        }

        // Values from API documentation
        return
            jArray.OfType<JValue>()
                .Select(jValue => new
                {
                    jValue,
                    value = jValue.ToObject<string>()
                })
                .Select(m => new
                {
                    m.value,
                    enumItem = (VehiclePowerState)Enum.Parse(typeof(VehiclePowerState), m.value, true)
                })
                .Select(m => m.enumItem)
                .Aggregate((item, aggregate) => item | aggregate);
    }
}
