/*
 * Pairs IAssembly with the Assembly model as concrete type for JsonConverterBase, adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class AssemblyConverter : JsonConverterBase<IAssembly, Assembly> { }
}
