/*
 * Binds the shared converter base to IJ1587EnumValue, with J1587EnumValue as its concrete type.
 */
using ProdComOnline.Types.Domain.Value;

namespace ProdComOnline.Types.JsonConverters;

public class J1587EnumValueConverter : JsonConverterBase<IJ1587EnumValue, J1587EnumValue>
{
}
