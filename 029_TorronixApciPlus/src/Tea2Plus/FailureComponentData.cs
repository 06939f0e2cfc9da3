/*
 * Describes a failure component of a diagnostic object by DOID, numeric identifier and
 * translatable caption. Equality and hashing use only the DOID and the caption text. Two entries
 * that differ only in FailureComponentIdentifier or translation state therefore compare equal.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class FailureComponentData
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FailureComponentData)));
        internal TextPropertyValue caption;

        public FailureComponentData(string doid, ushort failureComponentIdentifier, TextPropertyValue caption)
        {
            Check.NotNull.Require(log, doid, "doid");
            Check.NotNull.Require(log, caption, "caption");

            Doid = doid;
            this.caption = caption;
            FailureComponentIdentifier = failureComponentIdentifier;
        }

        public FailureComponentData(FailureComponentData other)
        {
            Doid = other.Doid;
            this.caption = other.caption;
            AreTextsTranslated = other.AreTextsTranslated;
        }

        public string Doid { get; private set; }

        public string Caption { get { return caption; } }

        public ushort FailureComponentIdentifier { get; private set; }

        public bool AreTextsTranslated { get; internal set; }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as FailureComponentData);
        }

        public bool Equals(FailureComponentData other)
        {
            if (other == null)
            {
                return false;
            }

            // Both strings are compared with ordinal string Equals, so case matters.
            return this.Doid.Equals(other.Doid) && this.Caption.Equals(other.Caption);
        }

        public override int GetHashCode()
        {
            // XORs the hashes of the same two fields that Equals compares, so equal objects hash
            // alike.
            return this.Doid.GetHashCode() ^ this.Caption.GetHashCode();
        }
    }
}
