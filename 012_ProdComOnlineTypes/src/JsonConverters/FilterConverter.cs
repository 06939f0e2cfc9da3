/*
 * Binds the shared converter base to IFilter, with Filter as its concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class FilterConverter : JsonConverterBase<IFilter, Filter>
{
}
