using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Checking;
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents a snapshot record of a node and it's parameters.
    /// </summary>
    public class Snapshot : ISnapshot, ICloneable, IEnumerable<Tea2PlusParameter>
    {
        /// <summary>
        /// Null when the constructor received null. In that state HasValue is false, and Count,
        /// Add, the indexers and enumeration throw NullReferenceException.
        /// </summary>
        private IList<Tea2PlusParameter> parameters;
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Snapshot"/> class.
        /// </summary>
        /// <param name="recordNumber">The snapshot record number.</param>
        /// <param name="parameters">Collection of parameters.</param>
        public Snapshot(SnapshotRecordNumber recordNumber, IEnumerable<Tea2PlusParameter> parameters)
        {
            RecordNumber = recordNumber;

            if (parameters != null)
            {
                // Copies the items into a list of its own, so later changes to the source sequence
                // do not affect this snapshot.
                this.parameters = new List<Tea2PlusParameter>();
                
                foreach (var parameter in parameters)
                {
                    this.parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Gets an parameter by index.
        /// </summary>
        /// <param name="index">The parameter's index to get.</param>
        /// <returns>The parameter at the specified index.</returns>
        public Tea2PlusParameter this[int index]
        {
            get
            {
                if (index < 0 || index >= this.parameters.Count)
                {
                    throw new IndexOutOfRangeException("Index out of range for snapshot parameters!");
                }

                return this.parameters[index];
            }
        }

        /// <summary>
        /// Gets an parameter by it Id.
        /// </summary>
        /// <param name="parameterId">The parameter's Id to get.</param>
        /// <returns>The parameter with specified Id.</returns>
        public Tea2PlusParameter this[Tea2PlusParameterId parameterId]
        {
            get
            {
                var result = this.parameters.FirstOrDefault(p => p.Id.Equals(parameterId));
                if (result != null)
                {
                    return result;
                }

                // A missing id throws here, unlike ParameterCollection, which returns null.
                throw new IndexOutOfRangeException(string.Format("{0} not found in snapshot data.", parameterId));
            }
        }

        /// <summary>
        /// Indicates whether this snapshot is equal to the one in parameter.
        /// </summary>
        /// <param name="obj">An other snapshot.</param>
        public override bool Equals(object obj)
        {
            return Equals(obj as Snapshot);
        }

        /// <summary>
        /// Indicates whether this snapshot is equal to the one that in parameter.
        /// </summary>
        /// <param name="other">An other snapshot.</param>
        public bool Equals(Snapshot other)
        {
            if (other == null)
            {
                return false;
            }

            if (RecordNumber != other.RecordNumber)
            {
                return false;
            }

            // A snapshot without data equals only another snapshot without data that has the same
            // record number.
            if (this.parameters == null && other.parameters != null)
            {
                return false;
            }

            if (other.parameters == null && this.parameters != null)
            {
                return false;
            }

            if (this.parameters != null && other.parameters != null)
            {
                if (this.parameters.Count != other.parameters.Count)
                {
                    return false;
                }

                foreach (var otherParameter in other.parameters)
                {
                    // Comparison ignores order. SingleOrDefault throws if this snapshot holds two
                    // parameters equal to otherParameter. Equal counts with different
                    // multiplicities can still compare equal.
                    if (this.parameters.SingleOrDefault(p => p.Equals(otherParameter)) == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            if (this.parameters != null)
            {
                // XOR ignores order, which matches the order-insensitive Equals. The record number
                // is used only when the snapshot has no data.
                return this.parameters.Aggregate(0, (res, p) => res ^ p.GetHashCode());
            }

            return this.RecordNumber.GetHashCode();
        }

        /// <summary>
        /// Gets the number of this snapshot record.
        /// </summary>
        public SnapshotRecordNumber RecordNumber { get; private set; }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Snapshot Clone()
        {
            // The parameter list is rebuilt, but the parameter objects themselves are shared with
            // the original.
            return new Snapshot(RecordNumber, parameters);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds a parameter.
        /// </summary>
        /// <param name="parameter">The parameter to add.</param>
        public void Add(Tea2PlusParameter parameter)
        {
            parameters.Add(parameter);
        }

        public bool HasValue
        {
            get
            {
                return (parameters != null);
            }
        }

        #region ISnapshot Interface

        IParameterEx ISnapshot.this[int index]
        {
            get { return this[index]; }
        }

        IParameterEx ISnapshot.this[Tea2PlusParameterId parameterId]
        {
            get { return this[parameterId]; }
        }

        bool ISnapshot.Equals(object obj)
        {
            return Equals(obj);
        }

        bool ISnapshot.Equals(Snapshot other)
        {
            return Equals(other);
        }

        int ISnapshot.GetHashCode()
        {
            return GetHashCode();
        }

        SnapshotRecordNumber ISnapshot.RecordNumber
        {
            get { return RecordNumber; }
        }

        bool ISnapshot.HasValue
        {
            get { return HasValue; }
        }

        void ISnapshot.Add(IParameterEx parameter)
        {
            // Only Tea2PlusParameter instances are accepted, because the list holds that concrete
            // type.
            Check.IsValidType.Require(null, parameter, typeof (Tea2PlusParameter), "parameter");

            Add((Tea2PlusParameter) parameter);
        }

        IEnumerator<IParameterEx> IEnumerable<IParameterEx>.GetEnumerator()
        {
            return parameters.Cast<IParameterEx>().GetEnumerator();
        }

        #endregion

        #region ReadOnlyCollection Implementation

        /// <summary>
        /// Gets the enumerator to loop thru the snapshot items.
        /// </summary>
        public IEnumerator<Tea2PlusParameter> GetEnumerator()
        {
            return parameters.GetEnumerator();
        }

        /// <summary>
        /// Gets the number of elements contained in the snapshot.
        /// </summary>
        public int Count
        {
            get { return parameters.Count; }
        }
       
        #endregion
    }
}
