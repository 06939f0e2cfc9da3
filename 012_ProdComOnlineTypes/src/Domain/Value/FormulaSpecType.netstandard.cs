namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;


	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class FormulaSpecType : ProdComOnline.Types.Infrastructure.ValueObjectBase<FormulaSpecType>
	{
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Constant")]
		public FormulaConstantType[] Constant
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

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string Expression
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public FormulaSpecCategory Category
		{
			get;
			set;
		}
	}
}
