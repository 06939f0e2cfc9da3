/*
 * Defines the XML element and attribute names of routine definitions, and maps a routine schema
 * version to its data-definition version. Element names in Elem are qualified with the version 1.2
 * routine namespace, and attribute names in Attr are unqualified. Unlike the other definition
 * classes, Element's local names are public here. RoutineVersion offers the 1.2 and 1.3 versions
 * and translates either into the matching DataDefinitionVersion, rejecting any other.
 */
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal static class Routine
    {
        /// <summary>
        /// Public so that RoutineVersion.V12 can reuse it. Elem builds every element name from it,
        /// so Elem names match only elements in the 1.2 namespace.
        /// </summary>
        public static readonly XNamespace Namespace = "http://esw.torronix.com/routine/1_2";

        private static class Attribute
        {
            /// <summary>
            /// These names are used through Attr as plain XName values with no namespace.
            /// </summary>
            public const string automaticStop = "automaticStop";
            public const string diagnosticObjectId = "diagnosticObjectId";
            public const string schemaVersion = "schemaVersion";
            public const string subRoutineId = "subRoutineId";
            public const string stage = "stage";
            public const string issue = "issue";
        }

        public static class Element
        {
            public const string ExecutionStatusText = "ExecutionStatusText";
            public const string Id = "Id";
            public const string Text = "Text";
            public const string Synchronous = "Synchronous";
            public const string Asynchronous = "Asynchronous";
            public const string Caption = "Caption";
            public const string Description = "Description";
            public const string ExecutionType = "ExecutionType";
            public const string ExecutionStatus = "ExecutionStatus";
            public const string Subroutines = "Subroutines";
            public const string Subroutine = "Subroutine";
            public const string EstimatedTime = "EstimatedTime";
            public const string ControlOptionRecord = "ControlOptionRecord";
            public const string StatusRecord = "StatusRecord";
            public const string Routine = "Routine";
            public const string Identifier = "Identifier";
            public const string CaptionRef = "CaptionRef";

        }

        public static class Elem
        {
            /// <summary>
            /// Each field combines the namespace with a local name from Element, for use in LINQ to
            /// XML queries.
            /// </summary>
            public static readonly XName ExecutionStatusText = Namespace + Element.ExecutionStatusText;
            public static readonly XName Id = Namespace + Element.Id;
            public static readonly XName Text = Namespace + Element.Text;
            public static readonly XName Synchronous = Namespace + Element.Synchronous;
            public static readonly XName Asynchronous = Namespace + Element.Asynchronous;
            public static readonly XName Caption = Namespace + Element.Caption;
            public static readonly XName Description = Namespace + Element.Description;
            public static readonly XName ExecutionType = Namespace + Element.ExecutionType;
            public static readonly XName ExecutionStatus = Namespace + Element.ExecutionStatus;
            public static readonly XName Subroutines = Namespace + Element.Subroutines;
            public static readonly XName Subroutine = Namespace + Element.Subroutine;
            public static readonly XName EstimatedTime = Namespace + Element.EstimatedTime;
            public static readonly XName ControlOptionRecord = Namespace + Element.ControlOptionRecord;
            public static readonly XName StatusRecord = Namespace + Element.StatusRecord;
            public static readonly XName Routine = Namespace + Element.Routine;
            public static readonly XName Identifier = Namespace + Element.Identifier;
            public static readonly XName CaptionRef = Namespace + Element.CaptionRef;
        }

        public static class Attr
        {
            /// <summary>
            /// No namespace, so these match attributes written without a prefix.
            /// </summary>
            public static readonly XName automaticStop = Attribute.automaticStop;
            public static readonly XName diagnosticObjectId = Attribute.diagnosticObjectId;
            public static readonly XName schemaVersion = Attribute.schemaVersion;
            public static readonly XName subRoutineId = Attribute.subRoutineId;
            public static readonly XName stage = Attribute.stage;
            public static readonly XName issue = Attribute.issue;
        }
    }

    /// <summary>
    /// Known routine schema versions and their link to data-definition versions.
    /// </summary>
    internal static class RoutineVersion
    {
        /// <summary>
        /// Each get returns a new instance, so compare with Equals or by Version rather than by
        /// reference.
        /// </summary>
        public static XmlVersion V12 { get { return new XmlVersion("1.2", Routine.Namespace.ToString()); } }
        /// <summary>
        /// Version 1.3 carries its own namespace, while Elem names stay in the 1.2 namespace.
        /// </summary>
        public static XmlVersion V13 { get { return new XmlVersion("1.3", "http://esw.torronix.com/routine/1_3"); } }

        /// <summary>
        /// Only the Version string is compared, so the namespace of the given value does not
        /// matter: version "1.3" under any namespace gives DataDefinitionVersion.V13. Any other
        /// version throws NotSupportedException, whose message shows the version string. A null
        /// argument throws when Version is read.
        /// </summary>
        public static XmlVersion GetDataDefinitionVersion(XmlVersion routineVersion)
        {
            if (routineVersion.Version == V12.Version)
                return DataDefinitionVersion.V12;
            else if (routineVersion.Version == V13.Version)
                return DataDefinitionVersion.V13;
            else
                throw new System.NotSupportedException(string.Format("Unknown Routine version: {0}.", routineVersion));
        }
    }
}
