/*
 * Binds the shared converter base to IIso14229ParameterBinding, with Iso14229ParameterBinding as
 * its concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class Iso14229ParameterBindingConverter : JsonConverterBase<IIso14229ParameterBinding, Iso14229ParameterBinding>
{
}
