/*
 * Binds the shared converter base to IDidParameterBinding, with DidParameterBinding as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class DidParameterBindingConverter : JsonConverterBase<IDidParameterBinding, DidParameterBinding>
{
}
