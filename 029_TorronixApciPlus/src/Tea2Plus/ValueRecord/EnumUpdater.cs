/*
 * Removes enum entries not listed as supported, walking the whole record tree. An enum record is
 * pruned only when supportedEnums has a non-empty list for its GlobalId. Struct members and array
 * element types are visited recursively. Record types other than enum, struct and array are left
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    internal class EnumUpdater
    {
        private readonly Dictionary<string, List<string>> supportedEnums;

        public EnumUpdater(Dictionary<string, List<string>> supportedEnums)
        {
            this.supportedEnums = supportedEnums;
        }
        public void UpdateEnums(IValueRecord valueRecord)
        {
            if (valueRecord is Tea2PlusEnumRecord enumRecord)
            {
                // A missing or empty list means the enum is kept whole. For example, GlobalId "E"
                // with list ["A","C"] keeps entries A and C and drops B.
                if (!supportedEnums.TryGetValue(enumRecord.GlobalId, out var supp) || supp.Count == 0)
                {
                    return;
                }
                // Entries to drop are collected first and removed in a second loop, so nothing is
                // removed while the entries are still being enumerated.
                var updated = new Dictionary<PrimitiveValue, Architecture.Entities.IdentifierAndCaption>();
                foreach (var enumIdentifierAndCaption in enumRecord.EnumIdentifierAndCaptions)
                {
                    if (!supportedEnums[enumRecord.GlobalId].Any(e => e.Equals(enumIdentifierAndCaption.Value.Identifier)))
                    {
                        updated.Add(enumIdentifierAndCaption.Key, enumIdentifierAndCaption.Value);
                    }
                }

                // Each entry is removed from both maps: the value-to-entry pair and the
                // identifier-to-value lookup. This keeps the two maps consistent.
                foreach (var upd in updated)
                {
                    ((ICollection<KeyValuePair<PrimitiveValue, Architecture.Entities.IdentifierAndCaption>>)enumRecord.enumValueIdentifierAndCaptions).Remove(upd);
                    enumRecord.enumIdentifierAndValue.Remove(upd.Value.Identifier);
                }
            }
            else if (valueRecord.IsStruct)
            {
                foreach (var child in (Tea2PlusStructRecord)valueRecord)
                {
                    UpdateEnums(child.ValueRecord);
                }
            }
            else if (valueRecord.IsArray)
            {
                UpdateEnums(((Tea2PlusArrayRecord)valueRecord).ElementType);
            }
        }
    }
}
