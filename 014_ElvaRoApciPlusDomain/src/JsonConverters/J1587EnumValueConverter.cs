/*
 * Reads IEnumValue JSON into the concrete J1587 EnumValue class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587EnumValueConverter : JsonConverterBase<IEnumValue, EnumValue>
    {
    }
}
