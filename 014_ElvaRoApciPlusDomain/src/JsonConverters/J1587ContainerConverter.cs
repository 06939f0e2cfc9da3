/*
 * Reads IJ1587Container JSON into the concrete J1587Container class.
 */
using ElvaRo.ApciPlus.Domain.Containers;

namespace ElvaRo.ApciPlus.Domain.JsonConverters;

public class J1587ContainerConverter : JsonConverterBase<IJ1587Container, J1587Container>
{
}
