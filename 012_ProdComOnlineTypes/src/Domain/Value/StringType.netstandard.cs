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
	public class StringType : ProdComOnline.Types.Infrastructure.ValueObjectBase<StringType, IValueType>, IValueType, IEquatable<IValueType>
	{
		[XmlIgnore]
		public ValueRecordType Type => ValueRecordType.String;

		/// <remarks/>
		public StringTypeInputValidation InputValidation
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public EncodingType encoding
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
		public string dataSize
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
