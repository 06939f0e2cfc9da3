/*
 * Reads IEnum JSON into the J1587 Enum model class, which the alias names instead of System.Enum.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using Enum = ElvaRo.ApciPlus.Domain.Models.J1587.Enum;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587EnumConverter : JsonConverterBase<IEnum, Enum>
    {
    }
}
