namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    using System.Xml.Linq;

    /// <summary>
    /// Class used when working with the XML document datadefinition_1.2.3
    /// </summary>
    internal static class DataDef1_2
    {
        /// <summary>
        /// Schema version for the document this code is implemented to handle.
        /// </summary>
        public const string SchemaVersion = "";

        /// <summary>
        /// Schema (XSD) file name for the document this code is implemented to handle.
        /// </summary>
        public const string SchemaName = "DataDefinition_1.2.5-Final-Rev1.xsd";

        /// <summary>
        /// Definition of the xml namespaces used in the document
        /// </summary>
        public static XNamespace Namespace = "http://schemas.example/datadefinition/1_2";

        /// <summary>
        /// XML elements
        /// </summary>
        public static class Elem
        {
            /// <summary> Gets ArrayElement XML element </summary>
            public static XName ArrayElement { get { return Namespace + DataDef1_2.Element.ArrayElement; } }

            /// <summary> Gets EnumValue XML element </summary>
            public static XName EnumValue { get { return Namespace + DataDef1_2.Element.EnumValue; } }

            /// <summary> Gets BitFieldElements XML element </summary>
            public static XName BitFieldElements { get { return Namespace + DataDef1_2.Element.BitFieldElements; } }

            /// <summary> Gets BitFieldElement XML element </summary>
            public static XName BitFieldElement { get { return Namespace + DataDef1_2.Element.BitFieldElement; } }

            /// <summary> Gets InternalToPhys XML element </summary>
            public static XName InternalToPhys { get { return Namespace + DataDef1_2.Element.InternalToPhys; } }

            /// <summary> Gets PhysToInternal XML element </summary>
            public static XName PhysToInternal { get { return Namespace + DataDef1_2.Element.PhysToInternal; } }

            /// <summary> Gets Text XML element </summary>
            public static XName Text { get { return Namespace + DataDef1_2.Element.Text; } }

            /// <summary> Gets Constant XML element </summary>
            public static XName Constant { get { return Namespace + DataDef1_2.Element.Constant; } }

            /// <summary> Gets Unit XML element </summary>
            public static XName Unit { get { return Namespace + DataDef1_2.Element.Unit; } }

            /// <summary> Gets CompuMethod XML element </summary>
            public static XName CompuMethod { get { return Namespace + DataDef1_2.Element.CompuMethod; } }

            /// <summary> Gets InputValidation XML element </summary>
            public static XName InputValidation { get { return Namespace + DataDef1_2.Element.InputValidation; } }

            /// <summary> Gets StructDefinition XML element </summary>
            public static XName StructDefinition { get { return Namespace + DataDef1_2.Element.StructDefinition; } }

            /// <summary> Gets StructElement XML element </summary>
            public static XName StructElement { get { return Namespace + DataDef1_2.Element.StructElement; } }

            /// <summary> Gets Scalar XML element </summary>
            public static XName Scalar { get { return Namespace + DataDef1_2.Element.Scalar; } }

            /// <summary> Gets BitField XML element </summary>
            public static XName BitField { get { return Namespace + DataDef1_2.Element.BitField; } }

            /// <summary> Gets Enum XML element </summary>
            public static XName Enum { get { return Namespace + DataDef1_2.Element.Enum; } }

            /// <summary> Gets String XML element </summary>
            public static XName String { get { return Namespace + DataDef1_2.Element.String; } }

            /// <summary> Gets Blob XML element </summary>
            public static XName Blob { get { return Namespace + DataDef1_2.Element.Blob; } }

            /// <summary> Gets Boolean XML element </summary>
            public static XName Boolean { get { return Namespace + DataDef1_2.Element.Boolean; } }

            /// <summary> Gets Array XML element </summary>
            public static XName Array { get { return Namespace + DataDef1_2.Element.Array; } }

            /// <summary> Gets Struct XML element </summary>
            public static XName Struct { get { return Namespace + DataDef1_2.Element.Struct; } }

            /// <summary> Gets Identifier XML element </summary>
            public static XName Identifier { get { return Namespace + DataDef1_2.Element.Identifier; } }

            /// <summary> Gets CaptionRef XML element </summary>
            public static XName CaptionRef { get { return Namespace + DataDef1_2.Element.CaptionRef; } }

            /// <summary> Gets Caption XML element </summary>
            public static XName Caption { get { return Namespace + DataDef1_2.Element.Caption; } }
        }

        /// <summary>
        /// XML attributes
        /// </summary>
        public static class Attr
        {
            /// <summary> Gets length XML attribute </summary>
            public static readonly XName length = DataDef1_2.Attribute.length;

            /// <summary> Gets axisParameter XML attribute </summary>
            public static readonly XName axisParameter = DataDef1_2.Attribute.axisParameter;

            /// <summary> Gets startBit XML attribute </summary>
            public static readonly XName startBit = DataDef1_2.Attribute.startBit;

            /// <summary> Gets lengthInBits XML attribute </summary>
            public static readonly XName lengthInBits = DataDef1_2.Attribute.lengthInBits;

            /// <summary> Gets dataSize XML attribute </summary>
            public static readonly XName dataSize = DataDef1_2.Attribute.dataSize;

            /// <summary> Gets value XML attribute </summary>
            public static readonly XName value = DataDef1_2.Attribute.value;

            /// <summary> Gets globalDataRef XML attribute </summary>
            public static readonly XName globalDataRef = DataDef1_2.Attribute.globalDataRef;

            /// <summary> Gets constantName XML attribute </summary>
            public static readonly XName constantName = DataDef1_2.Attribute.constantName;

            /// <summary> Gets datatype XML attribute </summary>
            public static readonly XName datatype = DataDef1_2.Attribute.datatype;

            /// <summary> Gets minValue XML attribute </summary>
            public static readonly XName minValue = DataDef1_2.Attribute.minValue;

            /// <summary> Gets maxValue XML attribute </summary>
            public static readonly XName maxValue = DataDef1_2.Attribute.maxValue;

            /// <summary> Gets numberOfDecimals XML attribute </summary>
            public static readonly XName numberOfDecimals = DataDef1_2.Attribute.numberOfDecimals;

            /// <summary> Gets minParameterRef XML attribute </summary>
            public static readonly XName minParameterRef = DataDef1_2.Attribute.minParameterRef;

            /// <summary> Gets maxParameterRef XML attribute </summary>
            public static readonly XName maxParameterRef = DataDef1_2.Attribute.maxParameterRef;

            /// <summary> Gets regularExpression XML attribute </summary>
            public static readonly XName regularExpression = DataDef1_2.Attribute.regularExpression;

            /// <summary> Gets encoding XML attribute </summary>
            public static readonly XName encoding = DataDef1_2.Attribute.encoding;

            /// <summary> Gets type XML attribute </summary>
            public static readonly XName type = DataDef1_2.Attribute.type;

            /// <summary> Gets stage XML attribute </summary>
            public static readonly XName stage = DataDef1_2.Attribute.stage;

            /// <summary> Gets issue XML attribute </summary>
            public static readonly XName issue = DataDef1_2.Attribute.issue;
        }

        /// <summary>
        /// Class enclosing the relevant attributes of the XML document, e.g. ValueRecord. 
        /// The attributes are defined here in string format.
        /// </summary>
        private static class Attribute
        {
            /// <summary> length attribute </summary>
            public const string length = "length";

            /// <summary> axisParameter attribute </summary>
            public const string axisParameter = "axisParameter";

            /// <summary> startBit attribute </summary>
            public const string startBit = "startBit";

            /// <summary> lengthInBits attribute </summary>
            public const string lengthInBits = "lengthInBits";

            /// <summary> dataSize attribute </summary>
            public const string dataSize = "dataSize";

            /// <summary> value attribute </summary>
            public const string value = "value";

            /// <summary> globalDataRef attribute </summary>
            public const string globalDataRef = "globalDataRef";

            /// <summary> constantName attribute </summary>
            public const string constantName = "constantName";

            /// <summary> datatype attribute </summary>
            public const string datatype = "datatype";

            /// <summary> minValue attribute </summary>
            public const string minValue = "minValue";

            /// <summary> maxValue attribute </summary>
            public const string maxValue = "maxValue";

            /// <summary> numberOfDecimals attribute </summary>
            public const string numberOfDecimals = "numberOfDecimals";

            /// <summary> minParameterRef attribute </summary>
            public const string minParameterRef = "minParameterRef";

            /// <summary> maxParameterRef attribute </summary>
            public const string maxParameterRef = "maxParameterRef";

            /// <summary> regularExpression attribute </summary>
            public const string regularExpression = "regularExpression";

            /// <summary> encoding attribute </summary>
            public const string encoding = "encoding";

            /// <summary> type attribute </summary>
            public const string type = "type";

            /// <summary> stage attribute </summary>
            public const string stage = "stage";

            /// <summary> issue attribute </summary>
            public const string issue = "issue";
        }

        /// <summary>
        /// Class enclosing the relevant elements of the XML document, e.g. ValueRecord. 
        /// The elements are defined here in string format.
        /// </summary>
        public static class Element
        {
            /// <summary> ArrayElement element </summary>
            public const string ArrayElement = "ArrayElement";

            /// <summary> EnumValue element </summary>
            public const string EnumValue = "EnumValue";

            /// <summary> BitFieldElements element </summary>
            public const string BitFieldElements = "BitFieldElements";

            /// <summary> BitFieldElement element </summary>
            public const string BitFieldElement = "BitFieldElement";

            /// <summary> InternalToPhys element </summary>
            public const string InternalToPhys = "InternalToPhys";

            /// <summary> PhysToInternal element </summary>
            public const string PhysToInternal = "PhysToInternal";

            /// <summary> Text element </summary>
            public const string Text = "Text";

            /// <summary> Constant element </summary>
            public const string Constant = "Constant";

            /// <summary> Unit element </summary>
            public const string Unit = "Unit";

            /// <summary> CompuMethod element </summary>
            public const string CompuMethod = "CompuMethod";

            /// <summary> InputValidation element </summary>
            public const string InputValidation = "InputValidation";

            /// <summary> StructDefinition element </summary>
            public const string StructDefinition = "StructDefinition";

            /// <summary> StructElement element </summary>
            public const string StructElement = "StructElement";

            /// <summary> Scalar element </summary>
            public const string Scalar = "Scalar";

            /// <summary> BitField element </summary>
            public const string BitField = "BitField";

            /// <summary> Enum element </summary>
            public const string Enum = "Enum";

            /// <summary> String element </summary>
            public const string String = "String";

            /// <summary> Blob element </summary>
            public const string Blob = "Blob";

            /// <summary> Boolean element </summary>
            public const string Boolean = "Boolean";

            /// <summary> Array element </summary>
            public const string Array = "Array";

            /// <summary> Struct element </summary>
            public const string Struct = "Struct";

            /// <summary> Identifier element </summary>
            public const string Identifier = "Identifier";

            /// <summary> CaptionRef element </summary>
            public const string CaptionRef = "CaptionRef";

            /// <summary> Caption element </summary>
            public const string Caption = "Caption";
        }
    }
}
