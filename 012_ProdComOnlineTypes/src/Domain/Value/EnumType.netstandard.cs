namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;
	using System;
	using System.Collections.Generic;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class EnumType : ProdComOnline.Types.Infrastructure.ValueObjectBase<EnumType, IValueType>, IValueType, IEquatable<IValueType>
	{
		[XmlIgnore]
		public ValueRecordType Type => ValueRecordType.Enum;

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public EnumerationType[] EnumValue
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public byte DataSize
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="Name")]
		public string globalDataRef
		{
			get;
			set;
		}

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
		{
			return DataIdentifierType.EmptyList;
		}
	}
}
