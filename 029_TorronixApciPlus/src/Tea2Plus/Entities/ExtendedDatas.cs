/*
 * Holds the extended-data records of one trouble code, keyed by record number through
 * KeyedCollection, so each number appears at most once and can be looked up with the indexer.
 * Copying clones every record. Two collections are equal, in any order, when they have the same
 * count and each record of one has an equal record in the other.
 */
using Torronix.ApciPlus.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class ExtendedDatas : KeyedCollection<ExtendedDataRecordNumber, ExtendedData>, ICloneable
    {
        public ExtendedDatas()
        {
        }
        /// <summary>
        /// Adding a second record with the same record number throws, because KeyedCollection
        /// rejects duplicate keys.
        /// </summary>
        public ExtendedDatas(IEnumerable<ExtendedData> other)
        {
            foreach (var record in other)
            {
                this.Add(record.Clone());
            }
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        public ExtendedDatas Clone()
        {
            return new ExtendedDatas(this);
        }
        protected override ExtendedDataRecordNumber GetKeyForItem(ExtendedData extendedData)
        {
            return extendedData.RecordNumber;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ExtendedDatas);
        }
        public bool Equals(ExtendedDatas? other)
        {
            if (other == null)
            {
                return false;
            }
            if (this.Count != other.Count)
            {
                return false;
            }
            foreach (var b in other)
            {
                // At most one item can match, because equal records share a record number and keys
                // are unique, so SingleOrDefault never sees more than one match.
                if (this.SingleOrDefault(s => s.Equals(b)) == null)
                {
                    return false;
                }
            }
            return true;
        }
        public override int GetHashCode()
        {
            // XOR ignores order, which keeps the hash consistent with the order-independent
            // Equals.
            return this.Aggregate(0, (res, s) => res ^ s.GetHashCode());
        }
    }
}
