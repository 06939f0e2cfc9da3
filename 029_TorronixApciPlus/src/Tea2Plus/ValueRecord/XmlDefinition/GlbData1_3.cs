/*
 * Holds the XML names used to read version 1.3 global data documents. The raw local names sit in
 * two private constant classes. The public Attr and Elem classes wrap them as XName values, and
 * only Elem joins them to Namespace, because unprefixed XML attributes have no namespace.
 * DiagnosticObjectGlobalDataSource1_3 matches elements only through these names, so a document in
 * another namespace yields no matches.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal static class GlbData1_3
    {
        /// <summary>
        /// Every Elem name is built from this value, so it decides which documents produce any
        /// matches.
        /// </summary>
        public static readonly XNamespace Namespace = "http://esw.torronix.com/diagnosticobjectglobaldata/1_3";

        // attribute names should be same as varialbe names
        private static class Attribute
        {
            /// <summary>
            /// These values are the exact local names in the XML and are case-sensitive. Only Attr
            /// exposes them outside this class.
            /// </summary>
            public const string value = "value";
            public const string id = "id";
            public const string version = "version";

            public const string schemaVersion = "schemaVersion";

            public const string globalDataRef = "globalDataRef";

            public const string type = "type";
            #region xml version 1.3
            public const string stage = "stage";
            public const string issue = "issue";
            #endregion
        }

        // element names should be same as varialbe names
        private static class Element
        {
            /// <summary>
            /// Local element names. The same text can be used at several nesting levels, as Formula
            /// is inside Formula.
            /// </summary>
            public const string InternalToPhys = "InternalToPhys";
            public const string EnumValue = "EnumValue";
            public const string DataSize = "DataSize";
            public const string Name = "Name";
            public const string Text = "Text";
            public const string Formula = "Formula";
            public const string Category = "Category";
            public const string Unit = "Unit";
            public const string PhysicalDimension = "PhysicalDimension";
            public const string Enum = "Enum";
            public const string DiagnosticObjectGroup = "DiagnosticObjectGroup";

            #region Xml version 1.2

            public const string OffsetSIToUnit = "OffsetSIToUnit";
            public const string FactorSIToUnit = "FactorSIToUnit";
            public const string InvertCalculationSIToUnit = "InvertCalculationSIToUnit";
            public const string UnitGroup = "UnitGroup";
            public const string DeltaNumberOfDecimal = "DeltaNumberOfDecimal";

            #endregion
            #region Xml version 1.3

            public const string DiagnosticObjectGlobalData = "DiagnosticObjectGlobalData";
            public const string Identifier = "Identifier";
            public const string CaptionRef = "CaptionRef";
            public const string Caption = "Caption";

            #endregion

        }

        /// <summary>
        /// An XName built from a plain string has no namespace, so these match unprefixed
        /// attributes such as id on any element.
        /// </summary>
        public static class Attr
        {
            public static readonly XName value = Attribute.value;
            public static readonly XName id = Attribute.id;
            public static readonly XName version = Attribute.version;

            public static readonly XName schemaVersion = Attribute.schemaVersion;

            public static readonly XName globalDataRef = Attribute.globalDataRef;

            public static readonly XName type = Attribute.type;

            #region xml version 1.3
            public static readonly XName stage = Attribute.stage;
            public static readonly XName issue = Attribute.issue;
            #endregion
        }

        public static class Elem
        {
            /// <summary>
            /// Reading Namespace here runs the enclosing class's static initializer first, so these
            /// names are never built from an uninitialized namespace.
            /// </summary>
            public static readonly XName InternalToPhys = Namespace + Element.InternalToPhys;
            public static readonly XName EnumValue = Namespace + Element.EnumValue;
            public static readonly XName DataSize = Namespace + Element.DataSize;
            public static readonly XName Name = Namespace + Element.Name;
            public static readonly XName Text = Namespace + Element.Text;
            public static readonly XName Formula = Namespace + Element.Formula;
            public static readonly XName Category = Namespace + Element.Category;
            public static readonly XName Unit = Namespace + Element.Unit;
            public static readonly XName PhysicalDimension = Namespace + Element.PhysicalDimension;
            public static readonly XName Enum = Namespace + Element.Enum;
            public static readonly XName DiagnosticObjectGroup = Namespace + Element.DiagnosticObjectGroup;

            #region Xml version 1.2

            /// <summary>
            /// The version regions only group names. Every entry is qualified with the same 1.3
            /// namespace.
            /// </summary>
            public static readonly XName OffsetSIToUnit = Namespace + Element.OffsetSIToUnit;
            public static readonly XName FactorSIToUnit = Namespace + Element.FactorSIToUnit;
            public static readonly XName InvertCalculationSIToUnit = Namespace + Element.InvertCalculationSIToUnit;
            public static readonly XName UnitGroup = Namespace + Element.UnitGroup;
            public static readonly XName DeltaNumberOfDecimal = Namespace + Element.DeltaNumberOfDecimal;

            #endregion
            #region Xml version 1.3

            public static readonly XName DiagnosticObjectGlobalData = Namespace + Element.DiagnosticObjectGlobalData;
            public static readonly XName Identifier = Namespace + Element.Identifier;
            public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
            /// <summary>
            /// XNamespace + string produces a qualified name. An element with the same local name
            /// in any other namespace, including none, does not match.
            /// </summary>
            public static readonly XName Caption = Namespace + Element.Caption;

            #endregion
        }
    }
}
