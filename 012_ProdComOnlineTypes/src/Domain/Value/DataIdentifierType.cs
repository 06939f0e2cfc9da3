#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
	using System.Collections.Generic;
	using ProdComOnline.Types.Infrastructure;
	using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://esw.torronix.com/datadefinition/1_2")]
    [XmlInclude(typeof(MetaDataIdentifierType))]
    [XmlInclude(typeof(StructElementType))]
    [XmlInclude(typeof(TextDataType))]
    [XmlInclude(typeof(BitFieldElementType))]
    public class DataIdentifierType : ValueObjectBase<DataIdentifierType>
    {
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Identifier { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", IsNullable=true)]
        public string CaptionRef { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(DataType="normalizedString", IsNullable=true)]
        public string Caption { get; set; }

        public static readonly IReadOnlyList<DataIdentifierType> EmptyList = new List<DataIdentifierType>(0);
	}
}
