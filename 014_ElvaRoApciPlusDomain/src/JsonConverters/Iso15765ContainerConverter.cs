/*
 * Pairs IIso15765Container with Iso15765Container as the concrete type for JsonConverterBase,
 * adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Containers;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class Iso15765ContainerConverter : JsonConverterBase<IIso15765Container, Iso15765Container> { }
}
