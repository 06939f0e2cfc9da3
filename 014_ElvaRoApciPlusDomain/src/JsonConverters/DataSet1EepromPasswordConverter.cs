/*
 * Pairs IDataSet1EepromPassword with DataSet1EepromPassword as the concrete type for
 * JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DataSet1EepromPasswordConverter : JsonConverterBase<IDataSet1EepromPassword, DataSet1EepromPassword> { }
}
