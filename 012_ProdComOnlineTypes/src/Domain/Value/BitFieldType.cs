#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using ProdComOnline.Types.Infrastructure;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
    public class BitFieldType : ValueObjectBase<BitFieldType, IValueType>, IValueType
    {
        [XmlIgnore]
        public ValueRecordType Type => ValueRecordType.BitField;

        [System.Xml.Serialization.XmlArrayItemAttribute("BitFieldElement", IsNullable=false)]
        public BitFieldElementType[] BitFieldElements { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string dataSize { get; set; }

        public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
        {
	        if (BitFieldElements is null
	            || BitFieldElements.Length == 0
	            || !BitFieldElements.Any())
	        {
		        return DataIdentifierType.EmptyList;
	        }

	        return BitFieldElements.SelectMany(x => x.GetDataIdentifierTypes()).ToList();
        }
    }
}
