namespace ProdComOnline.Types.Domain.Value
{
	using System.Collections.Generic;
	using System.Xml.Serialization;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class EnumerationType : ProdComOnline.Types.Infrastructure.ValueObjectBase<EnumerationType>
	{
		/// <remarks/>
		public TextDataType Text
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
		public string value
		{
			get;
			set;
		}

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
		{
			if (Text == null)
			{
				return DataIdentifierType.EmptyList;
			}

			return new List<DataIdentifierType>() { Text };
		}
	}
}
