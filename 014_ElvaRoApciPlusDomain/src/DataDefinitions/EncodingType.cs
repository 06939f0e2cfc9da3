using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ElvaRo.ApciPlus.Domain.DataDefinitions;

[GeneratedCode("xsd", "4.7.3081.0")]
[Serializable]
[XmlType(Namespace = "http://esw.torronix.com/datadefinition/1_3")]
public enum EncodingType
{
    iso8859_1,
    utf8,
    utf16
}
