/*
 * Pairs a schema version string with its namespace, with value equality on both.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal class XmlVersion
    {
        public XmlVersion(string version, string nameSpace)
        {
            Version = version;
            Namespace = nameSpace;
        }

        public string Version { get; private set; }
        public string Namespace { get; private set; }

        /// <summary>
        /// Anything that is not an XmlVersion, null included, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as XmlVersion);
        }

        public bool Equals(XmlVersion other)
        {
            if (other == null)
                return false;

            return this.Version == other.Version &&
                   this.Namespace == other.Namespace;
        }

        public override int GetHashCode()
        {
            // Hashes Version only. Equal objects share Version, so this agrees with Equals. A null
            // Version throws here.
            return Version.GetHashCode();
        }

        public override string ToString()
        {
            // Only the version is printed, as in RoutineVersion's NotSupportedException message.
            return Version;
        }
    }
}
