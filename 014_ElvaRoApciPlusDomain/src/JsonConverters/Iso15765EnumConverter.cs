/*
 * Pairs IEnum with the Iso15765 Enum model; the alias keeps Enum from meaning System.Enum.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using Enum = ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class Iso15765EnumConverter : JsonConverterBase<IEnum, Enum> { }
}
