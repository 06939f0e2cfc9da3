/*
 * Holds the XML names of the data definition schema, version 1.0, for LINQ to XML code. Each
 * element name is kept twice: as a bare string in the private Element class and as a
 * namespace-qualified XName in the public Elem class built from it. Attributes follow the same
 * pattern in Attribute and Attr. Callers use only Elem and Attr, so renaming an element or
 * attribute needs a change to its string constant alone.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition
{
	static class DataDef1_0
	{
		/// <summary>
		/// Private, so callers cannot build their own names in this namespace and must go through
		/// Elem. Changing it changes every element name, and documents in another namespace then
		/// match none of them.
		/// </summary>
		private static readonly XNamespace Namespace = "http://schemas.example/tea2datadefinition/1_0";

		/// <summary>
		/// Nested classes default to private, so these raw strings are visible only inside
		/// DataDef1_0.
		/// </summary>
		static class Element
		{
			public const string ArrayElement = "ArrayElement";
			public const string Scalar = "Scalar";
			public const string Text = "Text";
			public const string Unit = "Unit";
			public const string AxisElement = "AxisElement";
			public const string MatrixDimension = "MatrixDimension";
			public const string MatrixLeaf = "MatrixLeaf";
			public const string DimensionElement = "DimensionElement";
			public const string LeafElement = "LeafElement";
			public const string Enum = "Enum";
			public const string String = "String";
			public const string Array = "Array";
			public const string Axis = "Axis";
			public const string Matrix = "Matrix";
			public const string Identifier = "Identifier";
			public const string CaptionRef = "CaptionRef";
			public const string Caption = "Caption";
		}

		/// <summary>
		/// Each name is built once by a static initializer from the constants above. An XName
		/// compares by namespace and local name, so Elements(Elem.Scalar) finds only Scalar
		/// elements in this schema's namespace.
		/// </summary>
		public static class Elem
		{
			public static readonly XName ArrayElement = Namespace + Element.ArrayElement;
			public static readonly XName Scalar = Namespace + Element.Scalar;
			public static readonly XName Text = Namespace + Element.Text;
			public static readonly XName Unit = Namespace + Element.Unit;
			public static readonly XName AxisElement = Namespace + Element.AxisElement;
			public static readonly XName MatrixDimension = Namespace + Element.MatrixDimension;
			public static readonly XName MatrixLeaf = Namespace + Element.MatrixLeaf;
			public static readonly XName DimensionElement = Namespace + Element.DimensionElement;
			public static readonly XName LeafElement = Namespace + Element.LeafElement;
			public static readonly XName Enum = Namespace + Element.Enum;
			public static readonly XName String = Namespace + Element.String;
			public static readonly XName Array = Namespace + Element.Array;
			public static readonly XName Axis = Namespace + Element.Axis;
			public static readonly XName Matrix = Namespace + Element.Matrix;
			public static readonly XName Identifier = Namespace + Element.Identifier;
			public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
			public static readonly XName Caption = Namespace + Element.Caption;
		}

		/// <summary>
		/// Raw attribute names, private to this class like Element.
		/// </summary>
		static class Attribute
		{
			public const string length = "length";
			public const string value = "value";
			public const string dataSize = "dataSize";
			public const string globalDataRef = "globalDataRef";
			public const string physicalDimensionDataRef = "physicalDimensionDataRef";
			public const string datatype = "datatype";
			public const string minValue = "minValue";
			public const string maxValue = "maxValue";
			public const string numberOfDecimals = "numberOfDecimals";
			public const string type = "type";
			public const string axis = "axis";
			public const string axisParameterCode = "axisParameterCode";
			public const string stage = "stage";
			public const string issue = "issue";
		}

		/// <summary>
		/// Built from bare strings with no namespace, since unprefixed XML attributes belong to no
		/// namespace even when their element is qualified. Qualifying them here would make every
		/// attribute lookup return null.
		/// </summary>
		public static class Attr
		{
			public static readonly XName length = Attribute.length;
			public static readonly XName value = Attribute.value;
			public static readonly XName dataSize = Attribute.dataSize;
			public static readonly XName globalDataRef = Attribute.globalDataRef;
			public static readonly XName physicalDimensionDataRef = Attribute.physicalDimensionDataRef;
			public static readonly XName datatype = Attribute.datatype;
			public static readonly XName minValue = Attribute.minValue;
			public static readonly XName maxValue = Attribute.maxValue;
			public static readonly XName numberOfDecimals = Attribute.numberOfDecimals;
			public static readonly XName type = Attribute.type;
			public static readonly XName axis = Attribute.axis;
			public static readonly XName axisParameterCode = Attribute.axisParameterCode;
			public static readonly XName stage = Attribute.stage;
			public static readonly XName issue = Attribute.issue;
		}
	}
}
