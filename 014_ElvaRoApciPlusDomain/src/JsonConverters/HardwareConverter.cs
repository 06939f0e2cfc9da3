/*
 * Pairs IHardware with the Hardware model as the concrete type for JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class HardwareConverter : JsonConverterBase<IHardware, Hardware> { }
}
