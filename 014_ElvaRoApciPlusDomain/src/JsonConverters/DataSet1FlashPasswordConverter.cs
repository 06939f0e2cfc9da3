/*
 * Pairs IDataSet1FlashPassword with DataSet1FlashPassword as the concrete type for
 * JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DataSet1FlashPasswordConverter : JsonConverterBase<IDataSet1FlashPassword, DataSet1FlashPassword> { }
}
