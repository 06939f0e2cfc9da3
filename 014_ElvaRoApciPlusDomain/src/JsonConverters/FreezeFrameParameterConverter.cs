/*
 * Pairs IFreezeFrameParameter with FreezeFrameParameter as the concrete type for
 * JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class FreezeFrameParameterConverter : JsonConverterBase<IFreezeFrameParameter, FreezeFrameParameter> { }
}
