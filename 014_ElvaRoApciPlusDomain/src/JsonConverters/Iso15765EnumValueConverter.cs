/*
 * Pairs IEnumValue with the Iso15765 EnumValue model as the concrete type for JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class Iso15765EnumValueConverter : JsonConverterBase<IEnumValue, EnumValue> { }
}
