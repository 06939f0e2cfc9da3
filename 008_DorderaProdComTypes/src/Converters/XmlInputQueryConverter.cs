/*
 * Reads IXmlInputQuery JSON objects as XmlInputQuery instances.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class XmlInputQueryConverter : JsonConverterBase<IXmlInputQuery, XmlInputQuery>
  {
  }
}
