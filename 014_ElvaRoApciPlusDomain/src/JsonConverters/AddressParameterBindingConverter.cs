/*
 * Pairs IAddressParameterBinding with AddressParameterBinding as the concrete type for
 * JsonConverterBase, adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class AddressParameterBindingConverter : JsonConverterBase<IAddressParameterBinding, AddressParameterBinding> { }
}
