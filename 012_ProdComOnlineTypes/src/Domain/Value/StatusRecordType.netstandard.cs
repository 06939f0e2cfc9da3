namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	[System.Xml.Serialization.XmlRootAttribute("StatusRecord", Namespace="http://esw.torronix.com/routine/1_2", IsNullable=false)]
	public class StatusRecordType : ProdComOnline.Types.Infrastructure.ValueObjectBase<StatusRecordType>
	{
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Array", typeof(ArrayType))]
		[System.Xml.Serialization.XmlElementAttribute("BitField", typeof(BitFieldType))]
		[System.Xml.Serialization.XmlElementAttribute("Blob", typeof(BlobType))]
		[System.Xml.Serialization.XmlElementAttribute("Boolean", typeof(BooleanType))]
		[System.Xml.Serialization.XmlElementAttribute("Enum", typeof(EnumType))]
		[System.Xml.Serialization.XmlElementAttribute("Scalar", typeof(ScalarType))]
		[System.Xml.Serialization.XmlElementAttribute("String", typeof(StringType))]
		[System.Xml.Serialization.XmlElementAttribute("Struct", typeof(StructType))]
		[Newtonsoft.Json.JsonConverter(typeof(ProdComOnline.Types.JsonConverters.ValueConverter))]
		public object Item
		{
			get;
			set;
		}
	}
}
