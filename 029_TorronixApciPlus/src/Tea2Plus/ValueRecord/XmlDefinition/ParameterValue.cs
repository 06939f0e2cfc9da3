/*
 * Holds the XML names used to read parameter-value documents. Element names are bound to the
 * parameter-value namespace, while attribute names carry no namespace. Private string constants
 * hold the local names, and the public Elem and Attr classes expose them as XName values.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal static class ParameterValue
    {
        static readonly XNamespace Namespace = "http://esw.torronix.com/parametervalue/2_1";

        private static class Attribute
        {
            public const string schemaVersion = "schemaVersion";
            public const string parameterCode = "parameterCode";
            public const string stage = "stage";
            public const string issue = "issue";
        }

        private static class Element
        {
            public const string Value = "Value";
            public const string Parameter = "Parameter";
            public const string Identifier = "Identifier";
            public const string CaptionRef = "CaptionRef";
            public const string Caption = "Caption";
        }


        public static class Elem
        {
            /// <summary>
            /// Namespace plus a local name yields an XName in that namespace, so lookups match only
            /// elements in it.
            /// </summary>
            public static readonly XName Value = Namespace + Element.Value;
            public static readonly XName Parameter = Namespace + Element.Parameter;
            public static readonly XName Identifier = Namespace + Element.Identifier;
            public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
            public static readonly XName Caption = Namespace + Element.Caption;
        }

        public static class Attr
        {
            /// <summary>
            /// A plain string converts to an XName with no namespace, which is how unprefixed
            /// attributes are matched.
            /// </summary>
            public static readonly XName schemaVersion = Attribute.schemaVersion;
            public static readonly XName parameterCode = Attribute.parameterCode;
            public static readonly XName stage = Attribute.stage;
            public static readonly XName issue = Attribute.issue;
        }

    }
}
