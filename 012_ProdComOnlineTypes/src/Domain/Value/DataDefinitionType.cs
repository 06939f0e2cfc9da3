using ProdComOnline.Types.Infrastructure;
using Newtonsoft.Json;
using ProdComOnline.Types.JsonConverters;
using System.Collections.Generic;

#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
    [System.Xml.Serialization.XmlRootAttribute("DataDefinition", Namespace="http://esw.torronix.com/parametermetadata/2_2", IsNullable=false)]
    public class DataDefinitionType : ValueObjectBase<DataDefinitionType>
    {
		[System.Xml.Serialization.XmlElementAttribute("Array", typeof(ArrayType))]
        [System.Xml.Serialization.XmlElementAttribute("BitField", typeof(BitFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("Blob", typeof(BlobType))]
        [System.Xml.Serialization.XmlElementAttribute("Boolean", typeof(BooleanType))]
        [System.Xml.Serialization.XmlElementAttribute("Enum", typeof(EnumType))]
        [System.Xml.Serialization.XmlElementAttribute("Scalar", typeof(ScalarType))]
        [System.Xml.Serialization.XmlElementAttribute("String", typeof(StringType))]
        [System.Xml.Serialization.XmlElementAttribute("Struct", typeof(StructType))]
        [JsonConverter(typeof(ValueConverter))]
        public object Item { get; set; }

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
    {
	    if (Item is not IValueType type)
	    {
		    return DataIdentifierType.EmptyList;
	    }
	    else
	    {
		    return type.GetDataIdentifierTypes();
	    }
    }
    }
}
