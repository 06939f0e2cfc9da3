/*
 * Binds the shared converter base to IJ1587Enum, with J1587Enum as its concrete type.
 */
using ProdComOnline.Types.Domain.Value;

namespace ProdComOnline.Types.JsonConverters;

public class J1587EnumConverter : JsonConverterBase<IJ1587Enum, J1587Enum>
{
}
