/*
 * Binds the shared converter base to IJ1587MidParameterBinding, with J1587MidParameterBinding as
 * its concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class J1587MidParameterBindingConverter : JsonConverterBase<IJ1587MidParameterBinding, J1587MidParameterBinding>
{
}
