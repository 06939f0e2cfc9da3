/*
 * Pairs IDataSourceContainer with DataSourceContainer as the concrete type for JsonConverterBase,
 * adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Containers;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DataSourceContainerConverter : JsonConverterBase<IDataSourceContainer, DataSourceContainer> { }
}
