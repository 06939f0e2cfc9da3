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
	public class StructElementType : MetaDataIdentifierType, IEquatable<StructElementType>
	{
		/// <remarks/>
		public DataDefinitionType StructDefinition
		{
			get;
			set;
		}

		public bool Equals(StructElementType other)
		{
			return Equals((object)other);
		}

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
		{
			var list = new List<DataIdentifierType>() { this };

			if (StructDefinition?.Item is IValueType value)
			{
				return value.GetDataIdentifierTypes().Concat(list).ToList();
			}

			return list;
		}
	}
}
