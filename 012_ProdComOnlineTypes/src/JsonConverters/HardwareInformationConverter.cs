/*
 * Binds the shared converter base to IHardwareInformation, with HardwareInformation as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Hardware;

namespace ProdComOnline.Types.JsonConverters;

public class HardwareInformationConverter : JsonConverterBase<IHardwareInformation, HardwareInformation>
{
}
