/*
 * Binds the shared converter base to IDataSet1RamPassword, with DataSet1RamPassword as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Software;

namespace ProdComOnline.Types.JsonConverters;

public class DataSet1RamPasswordConverter : JsonConverterBase<IDataSet1RamPassword, DataSet1RamPassword>
{
}
