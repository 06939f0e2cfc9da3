/*
 * Binds the shared converter base to IAddressParameterBinding, with AddressParameterBinding as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters
{
    public class AddressParameterBindingConverter : JsonConverterBase<IAddressParameterBinding, AddressParameterBinding>
    {
    }
}
