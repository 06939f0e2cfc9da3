using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using RecordType = Torronix.ApciPlus.Architecture.ValueRecord.RecordType;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// A implementation of IStructRecord.
    /// This type of record describes a TEA2.0+ struct.
    /// The struct record contains a list of the members that it has.
    /// The member list contains one struct member record per struct member.
    /// The struct member record in turn holds the struct member and its record.
    /// </summary>
    internal sealed class Tea2PlusStructRecord : Tea2PlusValueRecord, IStructRecord, IValueRecordSizeFromLayout
    {
        #region Member variables

        /// <summary>
        /// The list keeps insertion order. That order decides definition and value export,
        /// equality, the struct's record offset (the first member's) and which XML element is
        /// imported into which member.
        /// </summary>
        private List<StructMemberRecord> members;

        #endregion

        #region Constructors and Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public Tea2PlusStructRecord() : base()
        {
            InitObjects();
        }

        /// <summary>
        /// Constructor with parent record
        /// </summary>
        /// <param name="parent"></param>
        public Tea2PlusStructRecord(Tea2PlusValueRecord parent) : base(parent)
        {
            InitObjects();
        }

        /// <summary>
        /// Objects initializer.
        /// </summary>
        private void InitObjects()
        {
            this.members = new List<StructMemberRecord>();
        }
        #endregion

        public override Tea2PlusParameter Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                // The parameter is set only once and is pushed to the members present at that
                // moment. Members added afterwards do not receive it through this setter.
                if (this.Parameter == null)
                {
                    this.parameter = value;
                    foreach (var member in this.members)
                    {
                        member.ValueRecord.Parameter = value;
                    }
                }
            }
        }
        #region IValueRecord/PrimitiveRecord implementation

        /// <summary>
        /// Returns the Record type.
        /// This will always return RecordType.Struct.
        /// </summary>
        /// <see cref="RecordType"/>
        public override RecordType RecordType
        {
            get
            {
                return RecordType.Struct;
            }
        }

        /// <summary>
        /// Returns that this record is a struct.
        /// </summary>
        public override bool IsStruct
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the natural packing size of the struct record.
        /// The largest natural packing size of the members (or the struct alignment, which ever is the largest).
        /// </summary>
        internal override int NaturalPackingSize
        {
            get
            {
                // The result is the larger of the struct alignment and the biggest member packing
                // size. For example, members packing 1, 2 and 4 with alignment 2 give 4. An empty
                // struct returns the alignment alone.
                int structAlignment = storage.DataLayout.StructAlignment;
                if (members.Count == 0)
                {
                    return structAlignment;
                }
                return Math.Max(members.Max(m => m.ValueRecord.NaturalPackingSize), structAlignment);
            }
        }

        /// <summary>
        /// Compares the definitions of the records and returns true if they are equal.
        /// </summary>
        /// <param name="other">Record to compare with.</param>
        /// <returns>True if the record defenitions are equal.</returns>
        public override bool DefinitionEquals(IValueRecord other)
        {
            // Definition comparison ignores captions and compares member records by definition
            // only.
            return this.Equals(other, Tea2PlusValueRecord.DefinitionEqualityComparer.Instance, false);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is IValueRecord valueRecord))
            {
                return false;
            }

            return this.Equals(valueRecord);
        }
        public override bool Equals(IValueRecord other)
        {
            // Full equality also compares captions and uses each member record's own Equals.
            return this.Equals(other, EqualityComparer<IValueRecord>.Default, true);
        }

        /// <summary>
        /// This adapter lets an IValueRecord comparer be used where a Tea2PlusValueRecord comparer
        /// is needed.
        /// </summary>
        class Tea2PlusValueRecordComparer : IEqualityComparer<Tea2PlusValueRecord>
        {
            readonly private IEqualityComparer<IValueRecord> iValueRecordComparer;
            public Tea2PlusValueRecordComparer(IEqualityComparer<IValueRecord> comparer)
            {
                this.iValueRecordComparer = comparer;
            }

            public bool Equals(Tea2PlusValueRecord x, Tea2PlusValueRecord y)
            {
                return this.iValueRecordComparer.Equals(x, y);

            }

            public int GetHashCode(Tea2PlusValueRecord obj)
            {
                return this.iValueRecordComparer.GetHashCode(obj);
            }
        }

        class StructMemberRecordComparer : IEqualityComparer<StructMemberRecord>
        {
            readonly private Tea2PlusValueRecordComparer valueRecordComparer;
            readonly private bool compareTextProperty;
            public StructMemberRecordComparer(Tea2PlusValueRecordComparer comparer, bool compareTextProperty)
            {
                this.valueRecordComparer = comparer;
                this.compareTextProperty = compareTextProperty;
            }
            public bool Equals(StructMemberRecord x, StructMemberRecord y)
            {
                // Identifiers are compared first, ordinally and case-sensitively. Captions are
                // compared only in full equality.
                if (x.Identifier.Equals(y.Identifier))
                {
                    if (this.compareTextProperty && !x.caption.Equals((string)y.caption))
                    {
                        return false;
                    }
                    return this.valueRecordComparer.Equals(x.ValueRecord, y.ValueRecord);
                }
                return false;
            }

            public int GetHashCode(StructMemberRecord obj)
            {
                int hashCode = obj.Identifier.GetHashCode();
                if (this.compareTextProperty)
                {
                    hashCode += obj.caption.GetHashCode();
                }
                hashCode += this.valueRecordComparer.GetHashCode(obj.ValueRecord);
                return hashCode;
            }
        }
        private bool Equals(IValueRecord other, IEqualityComparer<IValueRecord> comparer, bool compareTextProperty)
        {
            if (!other.IsStruct)
            {
                return false;
            }

            // The cast relies on IsStruct being true only for Tea2PlusStructRecord.
            Tea2PlusStructRecord otherStructRecord = other as Tea2PlusStructRecord;

            if (this.members.Count != otherStructRecord.members.Count)
            {
                return false;
            }

            // SequenceEqual is order-sensitive. Structs with the same members in a different order
            // are not equal.
            return members.SequenceEqual(otherStructRecord.members, new StructMemberRecordComparer(new Tea2PlusValueRecordComparer(comparer), compareTextProperty));
        }

        protected override int CalculateRecordOffset()
        {
            // A struct's offset is the offset of its first member. Only an empty struct falls back
            // to the base calculation.
            StructMemberRecord firstMember = this.members.FirstOrDefault();

            if (firstMember != null)
            {
                return ((IValueRecordStorageOffset)firstMember.ValueRecord).RecordOffset;
            }
            else
            {
                return base.CalculateRecordOffset();
            }
        }

        public override int GetHashCode()
        {
            // XOR makes the hash independent of member order, even though equality depends on
            // order.
            int hashCode = 0;

            foreach (StructMemberRecord member in this.members)
            {
                hashCode ^= (member == null) ? 0 : member.GetHashCode();
            }

            return hashCode;
        }

        internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
        {
            Tea2PlusStructRecord clone = new Tea2PlusStructRecord();

            clone.built = this.built;
            // The members are shared only for the duration of CloneStorage. They are replaced
            // below so that the clone never changes the source's list.
            clone.members = this.members; // To make CloneStorage work (needs members),
            clone.clonedRecord = null;

            clone.CloneStorage(this, rootRecord);

            clone.members = new List<StructMemberRecord>();
            foreach (StructMemberRecord member in this.members)
            {
                // When no root is given, the new clone becomes the root for all its members.
                // Captions are cloned as well, not shared.
                clone.members.Add(new StructMemberRecord(member.ValueRecord.Clone(rootRecord ?? clone), member.Identifier, member.caption.Clone()));
            }

            return clone;
        }

        internal override object CloneWithSameStorage()
        {
            Tea2PlusStructRecord clone = new Tea2PlusStructRecord();

            // The storage is shared, and each member is cloned recursively onto that same storage.
            // clonedRecord keeps pointing at the first original.
            clone.storage = this.storage;
            clone.built = this.built;
            clone.clonedRecord = this.clonedRecord ?? this;

            foreach (StructMemberRecord member in this.members)
            {
                clone.members.Add(new StructMemberRecord((Tea2PlusValueRecord)member.ValueRecord.CloneWithSameStorage(), member.Identifier, member.caption.Clone()));
            }
            clone.parameter = this.parameter;

            return clone;
        }

        /// <summary>
        /// Returns the data size in bytes of the struct record.
        /// </summary>
        public override int DataSize
        {
            get
            {
                // This is a plain sum of member sizes with no alignment padding. Sizes that
                // include layout come from StorageSize or CalculateStorageSize.
                return this.members.Sum(r => r.ValueRecord.DataSize);
            }
        }

        #endregion

        #region Members list

        /// <summary>
        /// Returns all the members of the struct record.
        /// This method creates a sorted list of members, this is a very heavy operation.
        /// Prefer to use Count and operator[] to get members.
        /// </summary>
        IDictionary<string, IStructMemberRecord> IStructRecord.Members
        {
            get
            {
                // SortedList orders entries with the default string comparer, not in member order.
                // Add throws on a duplicate identifier, which Add(name, ...) prevents.
                IDictionary<string, IStructMemberRecord> returnValue = new SortedList<string, IStructMemberRecord>();

                foreach (StructMemberRecord member in this.members)
                {
                    returnValue.Add(member.Identifier, member);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Returns all the members of the struct record.
        /// This method creates a sorted list of members, this is a very heavy operation.
        /// Prefer to use Count and operator[] to get members.
        /// </summary>
        public IDictionary<string, StructMemberRecord> Members
        {
            get
            {
                IDictionary<string, StructMemberRecord> returnValue = new SortedList<string, StructMemberRecord>();

                for (int i = 0; i < this.members.Count; i++)
                {
                    returnValue.Add(this.members[i].Identifier, this.members[i]);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Add a record to the struct.
        /// Throws an argument exception of a member record with the same identifier already exists.
        /// </summary>
        /// <param name="name">Identifier of the "member record".</param>
        /// <param name="text">Text/Caption record of the struct element.</param>
        /// <param name="member">The value record of the struct element.</param>
        public void Add(string name, TextPropertyValue text, Tea2PlusValueRecord member)
        {
            // Identifier matching is ordinal and case-sensitive, so "Speed" and "speed" can both
            // exist.
            if (this.members.Any(m => m.Identifier.Equals(name)))
            {
                throw new ArgumentException("Member already exists!");
            }

            this.members.Add(new StructMemberRecord(member, name, text));
        }

        /// <summary>
        /// Removes the member, see also RemoveAll().
        /// Does nothing if the member does not exist.
        /// </summary>
        /// <param name="name"> Identifier of the member to remove.</param>
        public void Remove(string name)
        {
            // A missing name is a no-op rather than an error.
            if (this.members.Any(m => m.Identifier.Equals(name)))
            {
                this.members.RemoveAt(this.GetIndex(name));
            }
        }

        /// <summary>
        /// Removed all members of the struct.
        /// Use for performance when you need to remove many members.
        /// </summary>
        public void RemoveAll()
        {
            this.members.Clear();
        }


        /// <summary>
        /// Returns a struct member on the provided name.
        /// If the provided name/identifier does not exists in the struct an exception will be thrown.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if name does not exist in the struct.</exception>
        IStructMemberRecord IStructRecord.this[string name] => this[name];


        #endregion

        #region Tea2PlusStructRecord interface

        /// <summary>
        /// Returns the "storage size" of the struct (see .NET Marshall.SizeOf()).
        /// Only works on root records, will throw an InvalidOperation exception if called on a record not the root record.
        /// The method returns the size of the struct record in bytes, this is very heavy operation and should be done carefully.
        /// The reason this is different from DataSize is that DataSize returns the size depending on the Data Layout provided
        /// and also that this method can preform a check if the size is legal, etc
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if source is not a root record.</exception>
        public int StorageSize
        {
            get
            {
                // The authorization check runs before the root check, so an unauthorized caller
                // fails there first.
                ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);

                if (!this.IsRootRecord)
                {
                    throw new InvalidOperationException("Storage size can only be calculated on root records.");
                }

                return this.StorageDataSize;
            }
        }

        /// <summary>
        /// Returns the "storage size" of the struct (see .NET Marshall.SizeOf()).
        /// Only works on root records, will throw an InvalidOperation exception if called on a record not the root record.
        /// The method returns the size of the struct record in bytes with the provided layout without mutating any record, this is very heavy operation and should be done carefully.
        /// The reason this is different from DataSize is that DataSize returns the size depending on the Data Layout provided
        /// and also that this method can preform a check if the size is legal, etc
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if source is not a root record.</exception>
        public int CalculateStorageSize(DataLayout dataLayout)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);

            return CalculateSizeFromLayout(dataLayout);
        }

        /// <summary>
        /// Returns true if the struct record is a root record in the storage.
        /// </summary>
        public bool IsRootRecord
        {
            get
            {
                ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);

                return ReferenceEquals(this.storage.RootRecord, this);
            }
        }

        private int CalculateSizeFromLayout(DataLayout dataLayout)
        {
            if (!this.IsRootRecord)
            {
                throw new InvalidOperationException("Storage size can only be calculated on root records.");
            }

            // The work is done on a clone so that changing the layout leaves this record's own
            // layout untouched.
            Tea2PlusStructRecord structRecordClone = (Tea2PlusStructRecord)this.Clone();
            structRecordClone.ChangeDataLayout(dataLayout);
            return structRecordClone.StorageDataSize;
        }

        #region By Name

        /// <summary>
        /// A name based operator, returns a member record with a certain identifier.
        /// Throws an argument exception if the member does not exist in the struct.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if name is not a valid identifier.</exception>
        public StructMemberRecord this[string identifier]
        {
            get
            {
                int index = GetIndex(identifier);

                if (index > -1)
                {
                    return this.members[index];
                }
                else
                {
                    throw new ArgumentException(string.Format("Member {0} does not exist in struct!", identifier));
                }
            }
        }

        #endregion

        #region By index

        /// <summary>
        /// Returns a member by index.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if index is out of bounds.</exception>
        IStructMemberRecord IStructRecord.this[int index] => this[index];

        /// <summary>
        /// Returns a member by index.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if index is out of bounds.</exception>
        public StructMemberRecord this[int index]
        {
            get
            {
                // Out-of-range indexes throw InvalidOperationException, not
                // ArgumentOutOfRangeException.
                if (index < 0 || index >= this.members.Count)
                {
                    throw new InvalidOperationException("Index out of range!");
                }
                return this.members[index];
            }
        }

        #endregion

        /// <summary>
        /// Returns the number of members in the struct record.
        /// </summary>
        public int Count
        {
            get
            {
                // Returns 0 rather than throwing if the list is absent.
                return this.members?.Count ?? 0;
            }
        }

        private int GetIndex(string name)
        {
            // Returns -1 when no member has this identifier.
            return this.members.FindIndex(m => m.Identifier.Equals(name));
        }

        /// <summary>
        /// Returns true if the value has changed since last time ResetValueChanged() was called
        /// </summary>
        public override bool IsValueChanged
        {
            // Returns true if any member changed. An empty struct always reports false.
            get
            {
                // Return true if at least one field has changed
                return !this.members.TrueForAll(r => !r.ValueRecord.IsValueChanged);
            }
        }

        /// <summary>
        /// Reset value changed flags.
        /// </summary>
        public override void ResetValueChanged()
        {
            // Reset the value of all child records.
            foreach (StructMemberRecord member in this.members)
            {
                member.ValueRecord.ResetValueChanged();
            }
        }

        /// <summary>
        /// Sets this record as an array element.
        /// This will recursivly set the same array and element index on all child records as well.
        /// </summary>
        /// <param name="array">The array record.</param>
        /// <param name="index">The array index of this record</param>
        public override void SetAsArrayElement(Tea2PlusArrayRecord array, int index)
        {
            // The base record is marked first, then every member. Nested structs repeat this down
            // to the leaves.
            base.SetAsArrayElement(array, index);

            foreach (StructMemberRecord member in this.members)
            {
                member.ValueRecord.SetAsArrayElement(array, index);
            }
        }

        #endregion

        #region Tea2PlusValueRecord interface

        public override System.Xml.Linq.XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
        {
            NamespaceAppender version1_0 = new NamespaceAppender(dataDefinitionVersion.Namespace);
            XElement structElement = new XElement(version1_0.Get("Struct"));

            for (int i = 0; i < members.Count; i++)
            {
                // In the definition, spaces are stripped from identifiers, so "Max Speed" is
                // written as "MaxSpeed". The value export keeps the identifier unchanged.
                structElement.Add(
                    new XElement(version1_0.Get("StructElement"),
                        new XElement(version1_0.Get("Identifier"), this.members[i].Identifier.Replace(" ", "")),
                        new XElement(version1_0.Get("CaptionRef"), this.members[i].caption.CaptionRef),
                        new XElement(version1_0.Get("Caption"), this.members[i].Caption),
                        new XElement(version1_0.Get("StructDefinition"), members[i].ValueRecord.ExportDefinitionItem(dataDefinitionVersion))));
            }
            return structElement;
        }

        public override IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord()
        {
            List<XElement> globalObjectsFromRecord = new List<XElement>();
            for (int i = 0; i < this.members.Count; i++)
            {
                IEnumerable<XElement> globalObjects = this.members[i].ValueRecord.ExportGlobalObjectsFromRecord();
                // Members that return null, such as string records, are skipped.
                if (globalObjects != null)
                {
                    globalObjectsFromRecord.AddRange(globalObjects);
                }
            }
            return globalObjectsFromRecord;
        }

        public System.Collections.Generic.IEnumerator<IStructMemberRecord> GetEnumerator()
        {
            return new StructRecordEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override void ImportValueItem(XElement item)
        {
            if (!item.Name.Equals(XmlDefinition.Value.Elem.Struct))
            {
                throw new InvalidOperationException(string.Format("Tried to set Struct from {0}", item.Name.LocalName));
            }

            // Import is by position only; the Name part of each element is ignored. The element
            // count must match the member count, and a mismatch throws before any member is
            // changed.
            XElement[] elements = item.Elements(XmlDefinition.Value.Elem.Element).ToArray();
            if (members.Count != elements.Length)
            {
                throw new InvalidOperationException("Number of elements in structs are different");
            }

            for (int i = 0; i < members.Count; i++)
            {
                // The first child of each Element must be the value. First() throws on an element
                // with no children.
                members[i].ValueRecord.ImportValueItem(elements[i].Elements().First());
            }
        }

        public override XElement ExportValueItem(bool useDefaultCaptions)
        {
            XElement structElement = new XElement(ValueRecord.XmlDefinition.Value.Elem.Struct);

            for (int i = 0; i < this.members.Count; i++)
            {
                // The value is written before Name inside each Element, which is the order
                // ImportValueItem relies on.
                structElement.Add(
                    new XElement(ValueRecord.XmlDefinition.Value.Elem.Element,
                    members[i].ValueRecord.ExportValueItem(useDefaultCaptions),
                    new XElement(ValueRecord.XmlDefinition.Value.Elem.Name,
                        new XElement(ValueRecord.XmlDefinition.Value.Elem.Identifier, this.members[i].Identifier),
                            new XElement(ValueRecord.XmlDefinition.Value.Elem.CaptionRef, this.members[i].caption.CaptionRef),
                            new XElement(ValueRecord.XmlDefinition.Value.Elem.Caption, this.members[i].caption.ToString(useDefaultCaptions)))));
            }
            return structElement;
        }

        public override XElement ExportValueItem()
        {
            return ExportValueItem(false);
        }

        #endregion

        #region Enumerator
        /// <summary>
        /// A simple enumerator for the struct record.
        /// </summary>
        class StructRecordEnumerator : IEnumerator<IStructMemberRecord>
        {
            private int current;
            private Tea2PlusStructRecord structRecord;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="record"></param>
            public StructRecordEnumerator(Tea2PlusStructRecord record)
            {
                this.current = -1;
                // The enumerator reads the live member list. Changes made during enumeration are
                // not detected.
                this.structRecord = record; // Note: No cloning is required since it is only read access, fyi can also not cloned since struct is internal
            }

            /// <summary>
            /// Reurns the current value.
            /// If index is out of bounds an InvalidOperationException is thrown.
            /// </summary>
            /// <exception cref="InvalidOperationException">Thrown if index is out of bounds.</exception>
            public IStructMemberRecord Current
            {
                get
                {
                    // Current is invalid before the first MoveNext and after MoveNext has returned
                    // false.
                    if (this.current == -1 || this.current >= this.structRecord.members.Count)
                    {
                        throw new InvalidOperationException("Index out of range!");
                    }
                    return this.structRecord.members[this.current];
                }
            }

            public void Dispose()
            {
                this.structRecord = null;
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            /// <summary>
            /// Increases the current index.
            /// </summary>
            /// <returns>False if current is out of bounds.</returns>
            public bool MoveNext()
            {
                return ++this.current < this.structRecord.members.Count;
            }

            /// <summary>
            /// Resets the index to minus 1.
            /// </summary>
            public void Reset()
            {
                this.current = -1;
            }
        }
        #endregion
    }
}
