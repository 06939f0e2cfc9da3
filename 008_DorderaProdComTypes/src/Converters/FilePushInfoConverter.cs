/*
 * Maps JSON for IFilePushInfo onto FilePushInfo objects when reading.
 */
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Converters
{
  public class FilePushInfoConverter : JsonConverterBase<IFilePushInfo, FilePushInfo>
  {
  }
}
