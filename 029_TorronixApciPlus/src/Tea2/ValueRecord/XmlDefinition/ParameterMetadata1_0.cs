/*
 * Holds the element and attribute names of the parameter metadata schema, version 1.0, as XName
 * values for LINQ to XML. Private string constants in Element and Attribute are turned into public
 * Elem names qualified with the schema namespace and public Attr names with no namespace.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition
{
	static class ParameterMetadata1_0
	{
		/// <summary>
		/// Unlike the other definition classes, the namespace itself is public, so outside code can
		/// build or compare names in this schema beyond those listed in Elem.
		/// </summary>
		public static readonly XNamespace Namespace = "http://schemas.example/tea2parametermetadata/1_0";

		/// <summary>
		/// Private as a nested class by default; these strings exist only to build Elem and Attr.
		/// </summary>
		static class Element
		{
			public const string DataDefinition = "DataDefinition";
			public const string ParameterSpecifics = "ParameterSpecifics";
			public const string Caption = "Caption";
			public const string Description = "Description";
			public const string ConfigurationParameter = "ConfigurationParameter";
			public const string PID = "PID";
			public const string PPID = "PPID";
			public const string Level = "Level";
			public const string EditLevel = "EditLevel";
			public const string PidNumber = "PidNumber";
			public const string Priority = "Priority";
			public const string PpidNumber = "PpidNumber";
			public const string Metadata = "Metadata";
			public const string Parameter = "Parameter";
			public const string Identifier = "Identifier";
			public const string CaptionRef = "CaptionRef";
		}

		/// <summary>
		/// Static readonly rather than const, because XName is a reference type created at run
		/// time; each name is made once, when the class is first used.
		/// </summary>
		public static class Elem
		{
			public static readonly XName DataDefinition = Namespace + Element.DataDefinition;
			public static readonly XName ParameterSpecifics = Namespace + Element.ParameterSpecifics;
			public static readonly XName Caption = Namespace + Element.Caption;
			public static readonly XName Description = Namespace + Element.Description;
			public static readonly XName ConfigurationParameter = Namespace + Element.ConfigurationParameter;
			public static readonly XName PID = Namespace + Element.PID;
			public static readonly XName PPID = Namespace + Element.PPID;
			public static readonly XName Level = Namespace + Element.Level;
			public static readonly XName EditLevel = Namespace + Element.EditLevel;
			public static readonly XName PidNumber = Namespace + Element.PidNumber;
			public static readonly XName Priority = Namespace + Element.Priority;
			public static readonly XName PpidNumber = Namespace + Element.PpidNumber;
			public static readonly XName Metadata = Namespace + Element.Metadata;
			public static readonly XName Parameter = Namespace + Element.Parameter;
			public static readonly XName Identifier = Namespace + Element.Identifier;
			public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
		}

		static class Attribute
		{
			public const string version = "version";
			public const string parameterCode = "parameterCode";
			public const string metadataVersion = "metadataVersion";
			public const string schemaVersion = "schemaVersion";
			public const string stage = "stage";
			public const string issue = "issue";
		}

		/// <summary>
		/// Not joined with Namespace: unprefixed XML attributes have no namespace, so a qualified
		/// name would not find them.
		/// </summary>
		public static class Attr
		{
			public static readonly XName version = Attribute.version;
			public static readonly XName parameterCode = Attribute.parameterCode;
			public static readonly XName metadataVersion = Attribute.metadataVersion;
			public static readonly XName schemaVersion = Attribute.schemaVersion;
			public static readonly XName stage = Attribute.stage;
			public static readonly XName issue = Attribute.issue;

		}




	}
}
