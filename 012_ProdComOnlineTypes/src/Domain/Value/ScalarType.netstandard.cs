namespace ProdComOnline.Types.Domain.Value
{
	using System.Xml.Serialization;
	using System;
	using System.Collections.Generic;

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://esw.torronix.com/datadefinition/1_2")]
	public class ScalarType : ProdComOnline.Types.Infrastructure.ValueObjectBase<ScalarType, IValueType>, IValueType, IEquatable<IValueType>
	{
		[XmlIgnore]
		public ValueRecordType Type => ValueRecordType.Scalar;

		/// <remarks/>
		public ScalarTypeUnit Unit
		{
			get;
			set;
		}

		/// <remarks/>
		public CompuMethodFormulaType CompuMethod
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ScalarDatatypeType datatype
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
		public string minValue
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
		public string maxValue
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int numberOfDecimals
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="token")]
		public string minParameterRef
		{
			get;
			set;
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="token")]
		public string maxParameterRef
		{
			get;
			set;
		}

		public IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes()
		{
			return DataIdentifierType.EmptyList;
		}
	}
}
