/*
 * Holds the element and attribute names of the parameter value schema, version 1.0, as XName
 * values for LINQ to XML. The private Element and Attribute classes keep the bare local names. The
 * public Elem class qualifies each element name with the schema namespace, and the public Attr
 * class wraps each attribute name with no namespace. Only Elem and Attr are reachable from
 * outside, so callers cannot pass a bare element name by mistake.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition
{
	static class ParameterValue1_0
	{
		/// <summary>
		/// Private, and every name in Elem depends on it, so a document in another namespace
		/// matches no element lookup built here.
		/// </summary>
		private static readonly XNamespace Namespace = "http://schemas.example/tea2parametervalue/1_0";

		/// <summary>
		/// Local names only. Adding an element takes a constant here and a matching field in Elem.
		/// </summary>
		static class Element
		{
			public const string Value = "Value";
			public const string ArrayElement = "ArrayElement";
			public const string Scalar = "Scalar";
			public const string BitFieldElement = "BitFieldElement";
			public const string Name = "Name";
			public const string EnumValue = "EnumValue";
			public const string Caption = "Caption";
			public const string EnumValueCode = "EnumValueCode";
			public const string MatrixDimension = "MatrixDimension";
			public const string MatrixLeaf = "MatrixLeaf";
			public const string MatrixElement = "MatrixElement";
			public const string AxisElement = "AxisElement";
			public const string Array = "Array";
			public const string String = "String";
			public const string Enum = "Enum";
			public const string Axis = "Axis";
			public const string Matrix = "Matrix";
			public const string Parameter = "Parameter";
			public const string Identifier = "Identifier";
			public const string CaptionRef = "CaptionRef";
		}

		/// <summary>
		/// Names compare by namespace and local name together. Elem.Name here and Name in the
		/// global data schema are therefore different names, though both share the local part
		/// "Name".
		/// </summary>
		public static class Elem
		{
			public static readonly XName Value = Namespace + Element.Value;
			public static readonly XName ArrayElement = Namespace + Element.ArrayElement;
			public static readonly XName Scalar = Namespace + Element.Scalar;
			public static readonly XName BitFieldElement = Namespace + Element.BitFieldElement;
			public static readonly XName Name = Namespace + Element.Name;
			public static readonly XName EnumValue = Namespace + Element.EnumValue;
			public static readonly XName Caption = Namespace + Element.Caption;
			public static readonly XName EnumValueCode = Namespace + Element.EnumValueCode;
			public static readonly XName MatrixDimension = Namespace + Element.MatrixDimension;
			public static readonly XName MatrixLeaf = Namespace + Element.MatrixLeaf;
			public static readonly XName MatrixElement = Namespace + Element.MatrixElement;
			public static readonly XName AxisElement = Namespace + Element.AxisElement;
			public static readonly XName Array = Namespace + Element.Array;
			public static readonly XName String = Namespace + Element.String;
			public static readonly XName Enum = Namespace + Element.Enum;
			public static readonly XName Axis = Namespace + Element.Axis;
			public static readonly XName Matrix = Namespace + Element.Matrix;
			public static readonly XName Parameter = Namespace + Element.Parameter;
			public static readonly XName Identifier = Namespace + Element.Identifier;
			public static readonly XName CaptionRef = Namespace + Element.CaptionRef;

		}

		static class Attribute
		{
			public const string schemaVersion = "schemaVersion";
			public const string parameterCode = "parameterCode";
			public const string unit = "unit";
			public const string unitGlobalDataRef = "unitGlobalDataRef";
			public const string physicalDimensionDataRef = "physicalDimensionDataRef";
			public const string language = "language";
			public const string stage = "stage";
			public const string issue = "issue";
		}

		/// <summary>
		/// Created from bare strings, giving names in no namespace, which is where unprefixed XML
		/// attributes sit even inside qualified elements.
		/// </summary>
		public static class Attr
		{

			public static readonly XName schemaVersion = Attribute.schemaVersion;
			public static readonly XName parameterCode = Attribute.parameterCode;
			public static readonly XName unit = Attribute.unit;
			public static readonly XName unitGlobalDataRef = Attribute.unitGlobalDataRef;
			public static readonly XName physicalDimensionDataRef = Attribute.physicalDimensionDataRef;
			public static readonly XName language = Attribute.language;
			public static readonly XName stage = Attribute.stage;
			public static readonly XName issue = Attribute.issue;
		}

	}
}
