/*
 * Binds the shared converter base to IDataSet1EepromPassword, with DataSet1EepromPassword as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Software;

namespace ProdComOnline.Types.JsonConverters;

public class DataSet1EepromPasswordConverter : JsonConverterBase<IDataSet1EepromPassword, DataSet1EepromPassword>
{
}
