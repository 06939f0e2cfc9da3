/*
 * Pairs IDataSet1 with DataSet1 as the concrete type for JsonConverterBase, adding nothing.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DataSet1Converter : JsonConverterBase<IDataSet1, DataSet1> { }
}
