/*
 * Binds the shared converter base to IDataSet1FlashPassword, with DataSet1FlashPassword as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Software;

namespace ProdComOnline.Types.JsonConverters;

public class DataSet1FlashPasswordConverter : JsonConverterBase<IDataSet1FlashPassword, DataSet1FlashPassword>
{
}
