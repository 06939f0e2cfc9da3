/*
 * Describes a diagnostic object group by id, type and translatable caption. Equals, GetHashCode
 * and ToString all use only the Id, so two groups with the same Id compare equal whatever their
 * type or caption.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class DiagnosticObjectGroup : ICloneable
    {
        internal TextPropertyValue caption;

        public DiagnosticObjectGroup(string id, string type, TextPropertyValue caption)
        {
            Id = id;
            Type = type;
            this.caption = caption;
        }

        public string Id { get; private set; }

        public string Type { get; private set; }

        public string Caption { get { return caption; } }

        public bool AreTextsTranslated { get; set; }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public DiagnosticObjectGroup Clone()
        {
            return new DiagnosticObjectGroup(this.Id, this.Type, null);
        }

        public override bool Equals(object obj)
        {
            var group = obj as DiagnosticObjectGroup;
            if (group == null)
            {
                return false;
            }
            return this.Id == group.Id;
        }

        public override int GetHashCode()
        {
            // Hashes only the Id so the hash agrees with Equals. A group whose Id is null throws
            // NullReferenceException here.
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return this.Id;
        }
    }
}
