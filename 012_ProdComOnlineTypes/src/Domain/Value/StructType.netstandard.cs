namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;
	using System;
	using System.Collections.Generic;
  using System.Linq;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class StructType : ProdComOnline.Types.Infrastructure.ValueObjectBase<StructType, IValueType>, IValueType, IEquatable<IValueType>
	{
		[XmlIgnore]
		public ValueRecordType Type => ValueRecordType.Struct;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("StructElement")]
		public StructElementType[] StructElement
		{
			get;
			set;
		}

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
		{
			if (StructElement == null || !StructElement.Any())
			{
				return DataIdentifierType.EmptyList;
			}

			return StructElement.SelectMany(se => se.GetDataIdentifierTypes()).ToList();
		}
	}
}
