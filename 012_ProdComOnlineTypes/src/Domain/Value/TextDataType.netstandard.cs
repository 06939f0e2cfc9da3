namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;
	using System;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class TextDataType : MetaDataIdentifierType, IEquatable<TextDataType>
	{


		public bool Equals(TextDataType other)
		{
			return Equals((object)other);
		}
	}
}
