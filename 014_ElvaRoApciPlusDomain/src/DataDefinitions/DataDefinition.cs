using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using System.Xml.Serialization;

namespace ElvaRo.ApciPlus.Domain.DataDefinitions
{
    [Serializable()]
    [GeneratedCode("xsd", "4.7.3081.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    [XmlRoot("DataDefinition", Namespace = "http://esw.example/datadefinitionelement/1_0", IsNullable = false)]
    public class DataDefinitionType
    {
        private object itemField;

        [JsonConverter(typeof(ValueConverter))]
        [XmlElementAttribute("Array", typeof(ArrayType))]
        [XmlElementAttribute("BitField", typeof(BitFieldType))]
        [XmlElementAttribute("Blob", typeof(BlobType))]
        [XmlElementAttribute("Boolean", typeof(BooleanType))]
        [XmlElementAttribute("Enum", typeof(EnumType))]
        [XmlElementAttribute("Scalar", typeof(ScalarType))]
        [XmlElementAttribute("String", typeof(StringType))]
        [XmlElementAttribute("Struct", typeof(StructType))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCode("xsd", "4.7.3081.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class ArrayType
    {
        private DataDefinitionType arrayElementField;

        private string lengthField;

        [XmlIgnore]
        public ValueRecordType Type { get { return ElvaRo.ApciPlus.Domain.DataDefinitions.ValueRecordType.Array; } }

        public DataDefinitionType ArrayElement
        {
            get
            {
                return this.arrayElementField;
            }
            set
            {
                this.arrayElementField = value;
            }
        }

        [XmlAttribute(DataType = "positiveInteger")]
        public string length
        {
            get
            {
                return this.lengthField;
            }
            set
            {
                this.lengthField = value;
            }
        }

        [XmlAttribute(DataType = "token")]
        public string axisParameter { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    [XmlInclude(typeof(MetaDataIdentifierType))]
    [XmlInclude(typeof(StructElementType))]
    [XmlInclude(typeof(TextDataType))]
    [XmlInclude(typeof(BitFieldElementType))]
    public class DataIdentifierType
    {
        [XmlElement(DataType = "token")]
        public string Identifier { get; set; }

        [XmlElement(IsNullable = true, DataType = "nonNegativeInteger")]
        public string CaptionRef { get; set; }

        [XmlElement(IsNullable = true, DataType = "normalizedString")]
        public string Caption { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    [XmlInclude(typeof(StructElementType))]
    [XmlInclude(typeof(BitFieldElementType))]
    [XmlInclude(typeof(TextDataType))]
    public class MetaDataIdentifierType : DataIdentifierType
    {
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class StructElementType : MetaDataIdentifierType
    {
        public DataDefinitionType StructDefinition { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class StructType
    {
        private StructElementType[] structElementField;

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.Struct; } }

        [XmlElement("StructElement")]
        public StructElementType[] StructElement
        {
            get
            {
                return this.structElementField;

            }
            set
            {
                this.structElementField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class ScalarType
    {
        [XmlAttribute(DataType = "normalizedString")]
        public string minValue { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string maxValue { get; set; }

        public ScalarTypeUnit Unit { get; set; }

        public CompuMethodFormulaType CompuMethod { get; set; }

        [XmlAttribute()]
        public ScalarDatatypeType datatype { get; set; }

        [XmlAttribute()]
        public int numberOfDecimals { get; set; }

        [XmlAttribute(DataType = "token")]
        public string minParameterRef { get; set; }

        [XmlAttribute(DataType = "token")]
        public string maxParameterRef { get; set; }

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.Scalar; } }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://esw.example/datadefinition/1_3")]
    public class ScalarTypeUnit
    {
        [XmlAttribute(DataType = "Name")]
        public string globalDataRef { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class CompuMethodFormulaType
    {
        public FormulaSpecType InternalToPhys { get; set; }

        public FormulaSpecType PhysToInternal { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class FormulaSpecType
    {
        private FormulaConstantType[] constantField;

        [XmlElement("Constant")]
        public FormulaConstantType[] Constant
        {
            get
            {
                return this.constantField;
            }
            set
            {
                this.constantField = value;
            }
        }

        [XmlAttribute(DataType = "Name")]
        public string globalDataRef { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class FormulaConstantType
    {
        [XmlAttribute(DataType = "Name")]
        public string constantName { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string value { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class StringType
    {
        public StringTypeInputValidation InputValidation { get; set; }

        [XmlAttribute(DataType = "positiveInteger")]
        public string dataSize { get; set; }

        [XmlAttribute()]
        public EncodingType encoding { get; set; }

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.String; } }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://esw.example/datadefinition/1_3")]
    public class StringTypeInputValidation
    {
        [XmlAttribute()]
        public string regularExpression { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class TextDataType : MetaDataIdentifierType
    {
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class BitFieldType
    {
        [XmlArrayItem("BitFieldElement", IsNullable = false)]
        public BitFieldElementType[] BitFieldElements { get; set; }

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.BitField; } }

        [XmlAttribute(DataType = "positiveInteger")]
        public string dataSize { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class BitFieldElementType : MetaDataIdentifierType
    {
        private EnumerationType[] enumValueField;

        [XmlElement("EnumValue")]
        public EnumerationType[] EnumValue
        {
            get
            {
                return this.enumValueField;
            }
            set
            {
                this.enumValueField = value;
            }
        }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string startBit { get; set; }

        [XmlAttribute(DataType = "positiveInteger")]
        public string lengthInBits { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class EnumType
    {
        [XmlAttribute(DataType = "Name")]
        public string globalDataRef { get; set; }

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.Enum; } }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class EnumerationType
    {
        public TextDataType Text { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string value { get; set; }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class BooleanType
    {
        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.Boolean; } }
    }

    [GeneratedCode("xsd", "4.7.3081.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://esw.example/datadefinition/1_3")]
    public class BlobType
    {
        [XmlAttribute(DataType = "positiveInteger")]
        public string dataSize { get; set; }

        [XmlIgnore]
        public ValueRecordType Type { get { return ValueRecordType.Blob; } }
    }
}
