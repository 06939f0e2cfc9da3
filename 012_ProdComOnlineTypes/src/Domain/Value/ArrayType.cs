#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
    using System.Xml.Serialization;
	using System.Collections.Generic;
    using ProdComOnline.Types.Infrastructure;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
    public class ArrayType : ValueObjectBase<ArrayType, IValueType>, IValueType
    {
        [XmlIgnore]
        public ValueRecordType Type => ValueRecordType.Array;

        public DataDefinitionType ArrayElement { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string length { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="token")]
        public string axisParameter { get; set; }

        public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
        {
	        if (ArrayElement is not null && ArrayElement.Item is not null && ArrayElement.Item is IValueType type)
	        {
		        return type.GetDataIdentifierTypes();
	        }
			else
	        {
		        return DataIdentifierType.EmptyList;
	        }
        }
    }
}
