/*
 * Deserializes IFilePushStatus values as FilePushStatus through the interface-to-class base.
 */
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Converters
{
  public class FilePushStatusConverter : JsonConverterBase<IFilePushStatus, FilePushStatus>
  {
  }
}
