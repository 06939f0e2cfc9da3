/*
 * Holds the element and attribute names of the global data schema, version 1.0, which
 * XmlGlobalData uses to read enums, units and physical dimensions. Private string constants feed
 * two public classes: Elem names qualified with the schema namespace, and Attr names with no
 * namespace.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition
{
	static class GlbData1_0
	{
		/// <summary>
		/// Private, so only the qualified names in Elem carry it. XmlGlobalData rejects a document
		/// whose root is not Tea2GlobalData in this namespace.
		/// </summary>
		private static readonly XNamespace Namespace = "http://schemas.example/tea2globaldata/1_0";

		static class Element
		{
			public const string InternalToPhys = "InternalToPhys";
			public const string EnumValue = "EnumValue";
			public const string DataSize = "DataSize";
			public const string Name = "Name";
			public const string Text = "Text";
			public const string Unit = "Unit";
			public const string Enum = "Enum";
			public const string PhysicalDimension = "PhysicalDimension";
			public const string UnitGroup = "UnitGroup";
			public const string Identifier = "Identifier";
			public const string Caption = "Caption";
			public const string Tea2GlobalData = "Tea2GlobalData";
			public const string CaptionRef = "CaptionRef";
		}

		/// <summary>
		/// Tea2GlobalData is the root name checked on load. Enum, Unit and PhysicalDimension are
		/// the root children that are read.
		/// </summary>
		public static class Elem
		{
			public static readonly XName InternalToPhys = Namespace + Element.InternalToPhys;
			public static readonly XName EnumValue = Namespace + Element.EnumValue;
			public static readonly XName DataSize = Namespace + Element.DataSize;
			public static readonly XName Name = Namespace + Element.Name;
			public static readonly XName Text = Namespace + Element.Text;
			public static readonly XName Unit = Namespace + Element.Unit;
			public static readonly XName Enum = Namespace + Element.Enum;
			public static readonly XName PhysicalDimension = Namespace + Element.PhysicalDimension;
			public static readonly XName UnitGroup = Namespace + Element.UnitGroup;
			public static readonly XName Identifier = Namespace + Element.Identifier;
			public static readonly XName Caption = Namespace + Element.Caption;
			public static readonly XName Tea2GlobalData = Namespace + Element.Tea2GlobalData;
			public static readonly XName CaptionRef = Namespace + Element.CaptionRef;

		}

		static class Attribute
		{
			public const string value = "value";
			public const string id = "id";
			public const string schemaVersion = "schemaVersion";
			public const string globalDataRef = "globalDataRef";
			public const string type = "type";
			public const string stage = "stage";
			public const string issue = "issue";
		}

		/// <summary>
		/// Unqualified names. The id attribute keys each enum, unit and dimension, and
		/// globalDataRef on a unit's PhysicalDimension child holds a dimension id.
		/// </summary>
		public static class Attr
		{
			public static readonly XName value = Attribute.value;
			public static readonly XName id = Attribute.id;
			public static readonly XName schemaVersion = Attribute.schemaVersion;
			public static readonly XName globalDataRef = Attribute.globalDataRef;
			public static readonly XName type = Attribute.type;
			public static readonly XName stage = Attribute.stage;
			public static readonly XName issue = Attribute.issue;
		}




	}
}
