/*
 * Collects the XML names used to read version 2.2 parameter metadata. Attribute and Element hold
 * the raw local names. Attr wraps attribute names as XNames without a namespace, and Elem
 * qualifies element names with Namespace, so element lookups match only nodes in that namespace.
 * Element is public, so its plain local names are reachable from outside as well.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal static class ParameterMetadata2_2
    {
        /// <summary>
        /// ParameterMetadataVersion.V22 takes its namespace string from this value, so the two stay
        /// the same.
        /// </summary>
        public static readonly XNamespace Namespace = "http://esw.torronix.com/parametermetadata/2_2";

        // attribute names should be same as varialbe names
        private static class Attribute
        {
            /// <summary>
            /// Local attribute names, matched case-sensitively. The region labeled 1.3 uses the
            /// same unqualified form as the rest.
            /// </summary>
            public const string name = "name";
            public const string value = "value";
            public const string version = "version";
            public const string parameterCode = "parameterCode";
            public const string metadataVersion = "metadataVersion";
            public const string schemaVersion = "schemaVersion";

            public const string type = "type";
            public const string globalDataRef = "globalDataRef";
            #region xml version 1.3
            public const string stage = "stage";
            public const string issue = "issue";
            #endregion
        }

        // element names should be same as varialbe names
        public static class Element
        {
            /// <summary>
            /// This class is public, unlike Attribute, so its unqualified names can be used
            /// directly. The values must match the XML exactly, including case.
            /// </summary>
            public const string Presentation = "Presentation";
            public const string Policy = "Policy";
            public const string DataDefinition = "DataDefinition";
            public const string DiagnosticObjectGroups = "DiagnosticObjectGroups";
            public const string Metadata = "Metadata";
            public const string Audiences = "Audiences";
            public const string Audience = "Audience";
            public const string AllowedParameterTypes = "AllowedParameterTypes";
            public const string AllowedParameterType = "AllowedParameterType";
            public const string PolicyFlags = "PolicyFlags";
            public const string PolicyFlag = "PolicyFlag";
            public const string AccessMode = "AccessMode";
            public const string Controllable = "Controllable";
            public const string SupportsResetToDefault = "SupportsResetToDefault";
            public const string Texts = "Texts";
            public const string Text = "Text";
            public const string PresentationFlags = "PresentationFlags";
            public const string PresentationFlag = "PresentationFlag";
            public const string TextData = "TextData";
            public const string DiagnosticObjectGroup = "DiagnosticObjectGroup";
            #region Xml version 1.2

            public const string Parameter = "Parameter";
            public const string Identifier = "Identifier";
            public const string CaptionRef = "CaptionRef";
            public const string Caption = "Caption";

            #endregion

        }

        public static class Attr
        {
            /// <summary>
            /// Attribute XNames carry no namespace, because unprefixed attributes in XML have none.
            /// </summary>
            public static readonly XName name = Attribute.name;
            public static readonly XName value = Attribute.value;
            public static readonly XName version = Attribute.version;
            public static readonly XName parameterCode = Attribute.parameterCode;
            public static readonly XName metadataVersion = Attribute.metadataVersion;
            public static readonly XName schemaVersion = Attribute.schemaVersion;

            public static readonly XName type = Attribute.type;
            public static readonly XName globalDataRef = Attribute.globalDataRef;
            #region xml version 1.3
            public static readonly XName stage = Attribute.stage;
            public static readonly XName issue = Attribute.issue;
            #endregion

        }

        public static class Elem
        {
            /// <summary>
            /// Each entry joins Namespace and the local name into one qualified XName, so an
            /// element with the same local name in another namespace is not matched.
            /// </summary>
            public static readonly XName Presentation = Namespace + Element.Presentation;
            public static readonly XName Policy = Namespace + Element.Policy;
            public static readonly XName DataDefinition = Namespace + Element.DataDefinition;
            public static readonly XName DiagnosticObjectGroups = Namespace + Element.DiagnosticObjectGroups;
            public static readonly XName Metadata = Namespace + Element.Metadata;
            public static readonly XName Audiences = Namespace + Element.Audiences;
            public static readonly XName Audience = Namespace + Element.Audience;
            public static readonly XName AllowedParameterTypes = Namespace + Element.AllowedParameterTypes;
            public static readonly XName AllowedParameterType = Namespace + Element.AllowedParameterType;
            public static readonly XName PolicyFlags = Namespace + Element.PolicyFlags;
            public static readonly XName PolicyFlag = Namespace + Element.PolicyFlag;
            public static readonly XName AccessMode = Namespace + Element.AccessMode;
            public static readonly XName Controllable = Namespace + Element.Controllable;
            public static readonly XName SupportsResetToDefault = Namespace + Element.SupportsResetToDefault;
            public static readonly XName Texts = Namespace + Element.Texts;
            public static readonly XName Text = Namespace + Element.Text;
            public static readonly XName PresentationFlags = Namespace + Element.PresentationFlags;
            public static readonly XName PresentationFlag = Namespace + Element.PresentationFlag;
            public static readonly XName TextData = Namespace + Element.TextData;
            /// <summary>
            /// GlbData1_3 has the same local name, but the two Elem entries differ by namespace and
            /// are not interchangeable.
            /// </summary>
            public static readonly XName DiagnosticObjectGroup = Namespace + Element.DiagnosticObjectGroup;
            #region Xml version 1.2

            /// <summary>
            /// Labeled 1.2, but qualified with the 2.2 namespace like every other Elem entry.
            /// </summary>
            public static readonly XName Parameter = Namespace + Element.Parameter;
            public static readonly XName Identifier = Namespace + Element.Identifier;
            public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
            public static readonly XName Caption = Namespace + Element.Caption;

            #endregion
        }
    }
}
