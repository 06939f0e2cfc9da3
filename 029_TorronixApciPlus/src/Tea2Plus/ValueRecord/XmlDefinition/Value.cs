/*
 * Collects the XML element and attribute names of value documents, which describe scalars,
 * structs, arrays, bit fields, strings, enums, blobs and booleans. The local names live in private
 * constant classes. Elem turns each element name into an XName in the value namespace, and Attr
 * turns each attribute name into an XName with no namespace.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal static class Value
    {
        /// <summary>
        /// Private, so other code reaches these names only through Elem.
        /// </summary>
        static readonly XNamespace Namespace = "http://esw.torronix.com/value/1_0";

        private static class Attribute
        {
            public const string unit = "unit";
            public const string unitGlobalDataRef = "unitGlobalDataRef";
            /// <summary>
            /// The spelling Laguage is the exact attribute name matched in documents.
            /// </summary>
            public const string Laguage = "Laguage";
            public const string stage = "stage";
            public const string issue = "issue";
        }

        /// <summary>
        /// A constants class named Element would be hidden inside Elem by its Element field, so
        /// these local names are reached as XmlElement.
        /// </summary>
        private static class XmlElement
        {
            public const string Element = "Element";
            public const string BitFieldElement = "BitFieldElement";
            public const string Name = "Name";
            public const string EnumValue = "EnumValue";
            public const string Value = "Value";
            public const string Scalar = "Scalar";
            public const string Struct = "Struct";
            public const string Array = "Array";
            public const string BitField = "BitField";
            public const string String = "String";
            public const string Enum = "Enum";
            public const string Blob = "Blob";
            public const string Boolean = "Boolean";
            public const string Identifier = "Identifier";
            public const string CaptionRef = "CaptionRef";
            public const string Caption = "Caption";
        }


        public static class Elem
        {
            /// <summary>
            /// These names are namespace-qualified, so an element in another namespace with the
            /// same local name will not match.
            /// </summary>
            public static readonly XName Element = Namespace + XmlElement.Element;
            public static readonly XName BitFieldElement = Namespace + XmlElement.BitFieldElement;
            public static readonly XName Name = Namespace + XmlElement.Name;
            public static readonly XName EnumValue = Namespace + XmlElement.EnumValue;
            public static readonly XName Value = Namespace + XmlElement.Value;
            public static readonly XName Scalar = Namespace + XmlElement.Scalar;
            public static readonly XName Struct = Namespace + XmlElement.Struct;
            public static readonly XName Array = Namespace + XmlElement.Array;
            public static readonly XName BitField = Namespace + XmlElement.BitField;
            public static readonly XName String = Namespace + XmlElement.String;
            public static readonly XName Enum = Namespace + XmlElement.Enum;
            public static readonly XName Blob = Namespace + XmlElement.Blob;
            public static readonly XName Boolean = Namespace + XmlElement.Boolean;
            public static readonly XName Identifier = Namespace + XmlElement.Identifier;
            public static readonly XName CaptionRef = Namespace + XmlElement.CaptionRef;
            public static readonly XName Caption = Namespace + XmlElement.Caption;
        }

        public static class Attr
        {
            /// <summary>
            /// No namespace, so these match attributes written without a prefix.
            /// </summary>
            public static readonly XName unit = Attribute.unit;
            public static readonly XName unitGlobalDataRef = Attribute.unitGlobalDataRef;
            public static readonly XName Laguage = Attribute.Laguage;
            public static readonly XName stage = Attribute.stage;
            public static readonly XName issue = Attribute.issue;
        }
    }
}
