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
    public class BlobType : ValueObjectBase<BlobType, IValueType>, IValueType
    {
        [XmlIgnore]
        public ValueRecordType Type => ValueRecordType.Blob;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string dataSize { get; set; }

        public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
        {
	        return DataIdentifierType.EmptyList;
        }
    }
}
