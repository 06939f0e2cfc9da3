#pragma warning disable 1591

namespace ProdComOnline.Types.Domain.Value
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
    public class BitFieldElementType : MetaDataIdentifierType, System.IEquatable<BitFieldElementType>
    {
        [System.Xml.Serialization.XmlElementAttribute("EnumValue")]
        public EnumerationType[] EnumValue { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string startBit { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string lengthInBits { get; set; }

		public bool Equals(BitFieldElementType other)
		{
			return Equals((object)other);
		}

		public new IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
        {
	        var toReturn = new List<DataIdentifierType>() { this };

	        if (EnumValue == null || EnumValue.Length == 0 || !EnumValue.Any())
	        {
		        return toReturn;
	        }

	        return EnumValue.SelectMany(ev => ev.GetDataIdentifierTypes()).Concat(toReturn).ToList();
        }

    }
}
