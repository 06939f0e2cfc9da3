namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://esw.torronix.com/datadefinition/1_3")]
	public class StringTypeInputValidation : ProdComOnline.Types.Infrastructure.ValueObjectBase<StringTypeInputValidation>
	{
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string regularExpression
		{
			get;
			set;
		}
	}
}
