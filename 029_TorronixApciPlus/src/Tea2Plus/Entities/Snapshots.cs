using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents a collection of unique snapshot records.
    /// <para>
    /// Internal logic ensures that a <see cref="Snapshots"/> object contains no duplicates.
    /// </para> 
    /// </summary>
    public class Snapshots : IEnumerable<Snapshot>, ISnapshots, ICloneable
    {
        /// <summary>
        /// The invariant is that no two snapshots share a RecordNumber; both Add and the copying
        /// constructor enforce it.
        /// </summary>
        private readonly List<Snapshot> snapshots = new List<Snapshot>();

        public Snapshots()
        { }

        public Snapshots(IEnumerable<Snapshot> other)
        {
            // A duplicate record number throws after earlier items have already been added. Each
            // snapshot is cloned, so the new collection does not share parameter lists with the
            // source.
            foreach (var snapshot in other)
            {
                if (Contains(snapshot.RecordNumber))
                {
                    throw new ArgumentException(string.Format("Key: {0} already exists.", snapshot.RecordNumber));
                }
                
                snapshots.Add(snapshot.Clone());
            }
        }

        internal void Add(Snapshot snapshot)
        {
            if (Contains(snapshot.RecordNumber))
            {
                throw new ArgumentException(string.Format("Key: {0} already exists.", snapshot.RecordNumber));
            }

            snapshots.Add(snapshot);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Snapshots Clone()
        {
            return new Snapshots(this);
        }

        public IEnumerator<Snapshot> GetEnumerator()
        {
            return snapshots.GetEnumerator();
        }

        IEnumerator<ISnapshot> IEnumerable<ISnapshot>.GetEnumerator()
        {
            return snapshots.Cast<ISnapshot>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Snapshots);
        }

        bool ISnapshots.Equals(ISnapshots other)
        {
            return Equals(other);
        }

        public bool Equals(Snapshots other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.Count != other.Count)
            {
                return false;
            }

            foreach (var otherSnapshot in other)
            {
                // Comparison ignores order. Record numbers are unique, so at most one snapshot can
                // match and SingleOrDefault does not throw.
                if (this.snapshots.SingleOrDefault(s => s.Equals(otherSnapshot)) == null)
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return this.snapshots.Aggregate(0, (res, s) => res ^ s.GetHashCode());
        }

        /// <summary>
        /// Gets whether this <see cref="Snapshots"/> contains a snapshot with a given number.
        /// </summary>
        /// <param name="key">Record number to find.</param>
        public bool Contains(SnapshotRecordNumber key)
        {      
            return this.snapshots.Any(s => s.RecordNumber == key);
        }

        #region IReadOnlyList Implementation

        /// <summary>
        /// Gets the number of snapshots contained on this object.
        /// </summary>
        public int Count
        {
            get { return this.snapshots.Count; }
        }

        ISnapshot ISnapshots.this[SnapshotRecordNumber key]
        {
            get { return this[key]; }
        }

        /// <summary>
        /// Gets the snapshot associated with the specified <see cref="SnapshotRecordNumber"/> key.
        /// </summary>
        /// <param name="key">Record number of the value to get.</param>
        public Snapshot this[SnapshotRecordNumber key]
        {
            // Returns null when the key is absent.
            get { return this.snapshots.SingleOrDefault(s => s.RecordNumber == key); }
        }

        bool ISnapshots.Contains(ISnapshot item)
        {
            return ((IEnumerable<ISnapshot>) this).Contains(item);
        }

        /// <summary>
        /// Gets whether a snapshot is contained in the collection.
        /// </summary>
        /// <param name="item">Snapshot to find.</param> 
        public bool Contains(Snapshot item)
        {
            // Uses Snapshot.Equals, so this matches by content, not by reference or record number
            // alone.
            return this.snapshots.Contains(item);
        }

        /// <summary>
        /// Returns the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based position of the element in the
        /// <see cref="Snapshots"/> collection.</param>
        ISnapshot ISnapshots.this[int index]
        {
            get { return this.snapshots[index]; }
        }

        /// <summary>
        /// Returns the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based position of the element in the
        /// <see cref="Snapshots"/> collection.</param>
        public Snapshot this[int index]
        {
            get{ return this.snapshots[index]; }
        }

        #endregion
   }
}
