namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class FormulaConstantType : ProdComOnline.Types.Infrastructure.ValueObjectBase<FormulaConstantType>
	{
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="Name")]
		public string constantName
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
		public string value
		{
			get;
			set;
		}
	}
}
