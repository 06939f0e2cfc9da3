using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ElvaRo.ApciPlus.Domain.DataDefinitions;

[GeneratedCode("xsd", "4.7.3081.0")]
[Serializable]
[XmlType(Namespace = "http://esw.torronix.com/datadefinition/1_3")]
public enum ScalarDatatypeType
{
    // ReSharper disable InconsistentNaming
    uint8,
    uint16,
    uint32,
    uint64,
    int8,
    int16,
    int32,
    int64,
    float32,
    float64
    // ReSharper restore InconsistentNaming
}
