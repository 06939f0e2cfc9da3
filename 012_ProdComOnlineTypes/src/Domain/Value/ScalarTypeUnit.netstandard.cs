namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://esw.torronix.com/datadefinition/1_3")]
	public class ScalarTypeUnit : ProdComOnline.Types.Infrastructure.ValueObjectBase<ScalarTypeUnit>
	{
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="Name")]
		public string globalDataRef
		{
			get;
			set;
		}
	}
}
