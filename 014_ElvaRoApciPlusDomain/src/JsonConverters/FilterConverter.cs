/*
 * Pairs IFilter with the Filter model as the concrete type for JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class FilterConverter : JsonConverterBase<IFilter, Filter> { }
}
