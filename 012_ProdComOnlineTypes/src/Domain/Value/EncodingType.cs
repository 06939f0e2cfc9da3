using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ProdComOnline.Types.Domain.Value;

[SerializableAttribute()]
[GeneratedCode("xsd", "4.7.3081.0")]
[XmlTypeAttribute(Namespace = "http://esw.torronix.com/datadefinition/1_2")]
public enum EncodingType
{
  iso8859_1,

  utf8,

  utf16,
}
