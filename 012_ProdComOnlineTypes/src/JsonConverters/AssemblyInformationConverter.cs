/*
 * Binds the shared converter base to IAssemblyInformation, with AssemblyInformation as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Hardware;

namespace ProdComOnline.Types.JsonConverters
{
    public class AssemblyInformationConverter : JsonConverterBase<IAssemblyInformation, AssemblyInformation>
    {
    }
}
