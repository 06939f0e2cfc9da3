using ProdComOnline.Types.Infrastructure;

#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
    public class CompuMethodFormulaType : ValueObjectBase<CompuMethodFormulaType>
    {
	    public FormulaSpecType InternalToPhys { get; set; }

	    public FormulaSpecType PhysToInternal { get; set; }
    }
}
