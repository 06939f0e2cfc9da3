/*
 * Pairs IDataSet1RamPassword with DataSet1RamPassword as the concrete type for JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DataSet1RamPasswordConverter : JsonConverterBase<IDataSet1RamPassword, DataSet1RamPassword> { }
}
