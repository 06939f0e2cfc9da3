/*
 * Deserializes IFileInformation values into the concrete FileInformation class.
 */
using Dordera.ProdCom.Types.Model.File;

namespace Dordera.ProdCom.Types.Converters
{
  public class FileInformationConverter : JsonConverterBase<IFileInformation, FileInformation>
  {
  }
}
