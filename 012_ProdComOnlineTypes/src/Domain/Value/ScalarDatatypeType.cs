using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ProdComOnline.Types.Domain.Value;

[SerializableAttribute()]
[GeneratedCode("xsd", "4.7.3081.0")]
[XmlTypeAttribute(Namespace = "http://esw.torronix.com/datadefinition/1_2")]
public enum ScalarDatatypeType
{
  uint8,

  uint16,

  uint32,

  uint64,

  int8,

  int16,

  int32,

  int64,

  float32,

  float64,
}
