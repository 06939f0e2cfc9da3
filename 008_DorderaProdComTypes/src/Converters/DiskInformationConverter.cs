/*
 * Pairs IDiskInformation with DiskInformation through JsonConverterBase, adding no members.
 */
using Dordera.ProdCom.Types.Model.Disk;

namespace Dordera.ProdCom.Types.Converters
{
    public class DiskInformationConverter : JsonConverterBase<IDiskInformation, DiskInformation>
    {
    }
}
