/*
 * Pairs IDidParameterBinding with DidParameterBinding as the concrete type for JsonConverterBase,
 * adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DidParameterBindingConverter : JsonConverterBase<IDidParameterBinding, DidParameterBinding> { }
}
