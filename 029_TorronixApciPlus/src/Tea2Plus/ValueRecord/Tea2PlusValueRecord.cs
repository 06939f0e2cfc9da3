using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// TEA2PLUS actuator value record.
    /// </summary>
    internal abstract class Tea2PlusValueRecord : IValueRecord, IEquatable<IValueRecord>, ICloneable, IImportExportParameterValueRecord, IValueRecordStorageOffset
    {
        private static readonly DoubleLog log = new DoubleLog(typeof(Tea2PlusValueRecord));

        /// <summary>
        /// Parameter owning this record.
        /// </summary>
        protected Tea2PlusParameter parameter;

        /// <summary>
        /// Whether the parameter definition of this record has been built.
        /// </summary>
        protected bool built;

        /// <summary>
        /// Data storage shared by all records of one parameter.
        /// </summary>
        protected ParameterDataStorage storage;

        /// <summary>
        /// Array containing this record as an element, if any.
        /// </summary>
        protected Tea2PlusArrayRecord parentArray = null;

        /// <summary>
        /// Index of this record within <see cref="parentArray"/>.
        /// </summary>
        protected int? arrayIndex;

        /// <summary>
        /// Record this record was cloned from, if any.
        /// </summary>
        protected Tea2PlusValueRecord clonedRecord = null;

        /// <summary>
        /// Gets or sets the parameter owning this record.
        /// </summary>
        public abstract Tea2PlusParameter Parameter { get; set; }

        /// <summary>
        /// Gets the record type.
        /// </summary>
        public abstract RecordType RecordType { get; }

        /// <summary>
        /// Exports the definition of this record in the specified version.
        /// </summary>
        /// <param name="dataDefinitionVersion">Data definition version.</param>
        /// <returns>Definition element.</returns>
        public abstract XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion);

        /// <summary>
        /// Exports global objects referenced by this record.
        /// </summary>
        /// <returns>Global object elements.</returns>
        public abstract IEnumerable<XElement> ExportGlobalObjectsFromRecord();

        /// <summary>
        /// Imports the value of this record.
        /// </summary>
        /// <param name="item">Value element.</param>
        public abstract void ImportValueItem(XElement item);

        /// <summary>
        /// Exports the value of this record.
        /// </summary>
        /// <returns>Value element.</returns>
        public abstract XElement ExportValueItem();

        /// <summary>
        /// Exports the value of this record.
        /// </summary>
        /// <param name="useDefaultCaptions">Whether default captions are used.</param>
        /// <returns>Value element.</returns>
        public abstract XElement ExportValueItem(bool useDefaultCaptions);

        /// <summary>
        /// Checks whether the definition of this record equals the definition of another record.
        /// </summary>
        /// <param name="other">The other record.</param>
        /// <returns>True if definitions are equal, false otherwise.</returns>
        public abstract bool DefinitionEquals(IValueRecord other);

        /// <inheritdoc/>
        public abstract bool Equals(IValueRecord other);

        /// <inheritdoc/>
        public abstract override int GetHashCode();

        internal abstract Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord);

        internal abstract object CloneWithSameStorage();

        internal abstract int NaturalPackingSize { get; }

        /// <summary>
        /// Gets the data size of this record.
        /// </summary>
        public abstract int DataSize { get; }

        /// <summary>
        /// Creates a new root record with its own data storage.
        /// </summary>
        public Tea2PlusValueRecord()
        {
            // A root record starts its own storage with a big-endian default layout.
            storage = new ParameterDataStorage();
        }

        /// <summary>
        /// Creates a new record sharing the data storage of its parent.
        /// </summary>
        /// <param name="parent">Parent record.</param>
        public Tea2PlusValueRecord(Tea2PlusValueRecord parent)
        {
            // Children share the parent's storage object, so the whole hierarchy reads and writes
            // one byte array and one offset map.
            storage = parent.storage;
            Parent = parent;
        }

        /// <summary>
        /// Gets the parent record.
        /// </summary>
        public Tea2PlusValueRecord Parent { get; }

        /// <summary>
        /// Gets whether this is a primitive record.
        /// </summary>
        public virtual bool IsPrimitive
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is a struct record.
        /// </summary>
        public virtual bool IsStruct
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is an array record.
        /// </summary>
        public virtual bool IsArray
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is a matrix record.
        /// </summary>
        public virtual bool IsMatrix
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is an axis record.
        /// </summary>
        public virtual bool IsAxis
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is a bit field record.
        /// </summary>
        public virtual bool IsBitField
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this is a blob record.
        /// </summary>
        public virtual bool IsBlob
        {
            get { return false; }
        }

        /// <summary>
        /// Exports the definition of this record in the default version.
        /// </summary>
        /// <returns>Definition element.</returns>
        public XElement ExportDefinitionItem()
        {
            return ExportDefinitionItem(DataDefinitionVersion.V13);
        }

        /// <summary>
        /// Gets whether the storage holds data.
        /// </summary>
        public bool HasValue
        {
            // Stays false until Data is assigned, for example by SetData or
            // InitializeEmptyStorage.
            get { return storage.Data != null; }
        }

        /// <summary>
        /// Gets the raw storage data.
        /// </summary>
        /// <param name="isBigEndian">Whether data is big endian.</param>
        /// <returns>Raw data.</returns>
        public byte[] GetData(out bool isBigEndian)
        {
            // Returns the storage array itself, so bytes written through it bypass change
            // tracking.
            isBigEndian = storage.DataLayout.IsBigEndian;
            return storage.Data;
        }

        /// <summary>
        /// Gets the raw storage data.
        /// </summary>
        /// <param name="dataLayout">Data layout of the data.</param>
        /// <returns>Raw data.</returns>
        public byte[] GetData(out DataLayout dataLayout)
        {
            dataLayout = storage.DataLayout;
            return storage.Data;
        }

        /// <summary>
        /// Sets the raw storage data.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <param name="isBigEndian">Whether data is big endian.</param>
        public void SetData(byte[] data, bool isBigEndian)
        {
            // The layout is applied before the data is assigned. Any existing bytes are remapped
            // first, then the new bytes are taken as already in the new layout, with all change
            // flags cleared.
            ChangeDataLayout(new DataLayout(isBigEndian));
            storage.Data = data;
        }

        /// <summary>
        /// Sets the raw storage data.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <param name="layout">Data layout of the data.</param>
        public void SetData(byte[] data, DataLayout layout)
        {
            // Same order as the other overload.
            ChangeDataLayout(layout);
            storage.Data = data;
        }

        /// <summary>
        /// Changes the data layout of the storage.
        /// </summary>
        /// <param name="layout">New data layout.</param>
        public void ChangeDataLayout(DataLayout layout)
        {
            storage.DataLayout = layout;
        }

        /// <summary>
        /// Gets whether the parameter definition has been built.
        /// </summary>
        public bool IsBuilt
        {
            get { return built; }
        }

        /// <summary>
        /// Gets whether the value of this record has been changed.
        /// </summary>
        public virtual bool IsValueChanged
        {
            // Backed by the shared per-byte change set of the storage.
            get { return storage.IsRecordChanged(this); }
        }

        /// <summary>
        /// Resets changed status of this record.
        /// </summary>
        public virtual void ResetValueChanged()
        {
            storage.ResetRecordChanged(this, false);
        }

        /// <summary>
        /// Marks this record as changed.
        /// </summary>
        public virtual void SetValueChanged()
        {
            storage.ResetRecordChanged(this, true);
        }

        /// <summary>
        /// Builds the parameter definition by adding this record to the storage.
        /// </summary>
        public virtual void BuildParameterDefinition()
        {
            // Add recurses into the members, but built is set only on this record. A second call
            // on this record throws InvalidOperationException.
            storage.Add(this);
            built = true;
        }

        /// <summary>
        /// Marks this record as element of an array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">Element index.</param>
        public virtual void SetAsArrayElement(Tea2PlusArrayRecord array, int index)
        {
            parentArray = array;
            arrayIndex = index;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // An object that is not an IValueRecord never compares equal.
            var other = obj as IValueRecord;
            return other != null && Equals(other);
        }

        /// <inheritdoc/>
        public object Clone()
        {
            // Only the root can be cloned, because the storage, the offset map and every child
            // must be copied together.
            if (!ReferenceEquals(storage.RootRecord, this))
                throw new InvalidOperationException("Non-root value records cannot be cloned.");

            // A null root tells the clone to take its own copy of the storage and become that
            // copy's root.
            return Clone((Tea2PlusValueRecord)null);
        }

        /// <summary>
        /// Sets up the storage of a cloned record.
        /// </summary>
        /// <param name="original">The original record.</param>
        /// <param name="cloneRootRecord">Root record of the clone, or null if this is the root.</param>
        protected void CloneStorage(Tea2PlusValueRecord original, Tea2PlusValueRecord cloneRootRecord)
        {
            // The clone root copies the storage, and every other cloned record then shares that
            // copy through cloneRootRecord. The root must therefore get its storage before its
            // children are cloned.
            if (cloneRootRecord == null)
                storage = original.storage.Clone(this);
            else
                SetStorage(cloneRootRecord);

            // The copied map still has the original record as its key, so this puts the clone in
            // at the same offset.
            storage.UpdateClone(original, this);
        }

        /// <summary>
        /// Uses the storage of the specified record.
        /// </summary>
        /// <param name="storageOwner">Record owning the storage.</param>
        protected void SetStorage(Tea2PlusValueRecord storageOwner)
        {
            storage = storageOwner.storage;
        }

        /// <summary>
        /// Gets the data size of the whole storage.
        /// </summary>
        public int StorageDataSize
        {
            get { return storage.Size; }
        }

        /// <summary>
        /// Sums the record's distance from each enclosing array up to the outermost one, and leaves
        /// that outermost array in mainArray. Example: 28 inside the inner array plus 44 for the
        /// inner array inside the outer one gives 72.
        /// </summary>
        internal int GetArrayAndOffset(ref Tea2PlusArrayRecord mainArray)
        {
            if (parentArray != null)
            {
                // Lookups go through the records these were cloned from, when set, since those are
                // the keys in the offset map.
                Tea2PlusArrayRecord array = parentArray.clonedRecord as Tea2PlusArrayRecord ?? parentArray;
                // The recursive call overwrites this whenever the parent array itself lies in an
                // array, so the outermost array wins.
                mainArray = array;
                return parentArray.GetArrayAndOffset(ref mainArray) + storage.GetOffsetInArray(array, clonedRecord ?? this, arrayIndex.Value);
            }

            // Outside any array the distance is 0.
            return 0;
        }

        int IValueRecordStorageOffset.RecordOffset
        {
            get
            {
                // Authorization is checked before any offset is computed.
                ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordStorageOffset_RecordOffset);
                return CalculateRecordOffset();
            }
        }

        /// <summary>
        /// Calculates the data offset of this record within its storage.
        /// </summary>
        /// <returns>Record offset.</returns>
        protected virtual int CalculateRecordOffset()
        {
            // A record with clonedRecord set is placed at the outermost array's stored offset plus
            // its distance inside that array.
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord mainArray = null;
                int offsetInArray = GetArrayAndOffset(ref mainArray);
                return storage.GetStoredRecordOffset(mainArray) + offsetInArray;
            }

            return storage.GetStoredRecordOffset(this);
        }

        /// <summary>
        /// <see cref="Tea2PlusValueRecord"/> referential equality comparer.
        /// </summary>
        internal sealed class ReferenceEqualityComparer : IEqualityComparer<Tea2PlusValueRecord>
        {
            private static ReferenceEqualityComparer instance;

            /// <summary>
            /// Singleton instance.
            /// </summary>
            public static ReferenceEqualityComparer Instance
            {
                get { return instance ?? (instance = new ReferenceEqualityComparer()); }
            }

            private ReferenceEqualityComparer()
            {
            }

            /// <inheritdoc/>
            public bool Equals(Tea2PlusValueRecord x, Tea2PlusValueRecord y)
            {
                return ReferenceEquals(x, y);
            }

            /// <inheritdoc/>
            public int GetHashCode(Tea2PlusValueRecord obj)
            {
                // An identity hash, unaffected by the overridden GetHashCode.
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
        
        /// <summary>
        /// <see cref="Tea2PlusValueRecord"/> definition equality comparer.
        /// </summary>
        protected sealed class DefinitionEqualityComparer : IEqualityComparer<IValueRecord>
        {
            private static DefinitionEqualityComparer instance;

            /// <summary>
            /// Singleton instance.
            /// </summary>
            public static DefinitionEqualityComparer Instance
            {
                get { return instance ?? (instance = new DefinitionEqualityComparer()); }
            }

            private DefinitionEqualityComparer()
            {
            }

            /// <inheritdoc/>
            public bool Equals(IValueRecord x, IValueRecord y)
            {
                // A null x equals only a null y. A non-null x hands a null y to DefinitionEquals.
                return x == null ? y == null : x.DefinitionEquals(y);
            }

            /// <inheritdoc/>
            public int GetHashCode(IValueRecord obj)
            {
                // NOTE using the value of GetHashCode is not optimal,
                // but protects us from implementation errors in derived value records
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Structure holding referenced parameter data storage. The goal of this structure is to easily provide new
        /// storage instance to records after a cloneing operation, while keeping the existing one as-is.
        /// </summary>
        internal sealed class ParameterDataStorage
        {
            private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterDataStorage)));

            /// <summary>
            /// Parameter root record.
            /// </summary>
            private Tea2PlusValueRecord rootRecord;

            /// <summary>
            /// Parameter data. Set by <see cref="Tea2PlusApplication"/>.
            /// </summary>
            private byte[] data;

            /// <summary>
            /// Parameter data changes. Allows fast access without referring to <see cref="Tea2PlusValueRecord"/> (for import / export)
            /// </summary>
            private bool[] changeSet;

            /// <summary>
            /// Data layout used to access values in <see cref="data"/> and <see cref="changeSet"/>.
            /// </summary>
            private DataLayout dataLayout;

            /// <summary>
            /// Data offsets of all records in this storage.
            /// </summary>
            private Dictionary<Tea2PlusValueRecord, int> dataOffset;

            /// <summary>
            /// Offset of next record to add to this storage.
            /// </summary>
            private int nextOffset;

            /// <summary>
            /// Creates a new instance of <see cref="ParameterDataStorage"/>.
            /// </summary>
            public ParameterDataStorage()
            {
                // Records override Equals and GetHashCode, so keys are compared by identity to
                // keep each record instance distinct.
                dataOffset = new Dictionary<Tea2PlusValueRecord, int>(ReferenceEqualityComparer.Instance);
                // On a fresh storage there is no root yet, so this only stores the layout.
                DataLayout = new DataLayout(true);
            }

            /// <summary>
            /// Initializes empty data storage using default data layout and data size.
            /// </summary>
            public void InitializeEmptyStorage()
            {
                // Data is cleared first so that the layout change below rebuilds the offsets
                // without copying old bytes. The zeroed buffer then has the size that the default
                // layout gives.
                Data = null; // Internal backing data always returned, also for setter invocation
                DataLayout = new DataLayout(true);
                Data = new byte[nextOffset];
            }
            
            /// <summary>
            /// Gets parameter storage data size.
            /// </summary>
            public int Size
            {
                get { return nextOffset; }
            }

            /// <summary>
            /// Gets parameter storage raw data.
            /// </summary>
            public byte[] Data
            {
                get
                {
                    return data;
                }
                set
                {
                    // Assigning data always replaces the change set, so every change flag is
                    // cleared. Assigning null clears both.
                    data = value;
                    if (data != null)
                        changeSet = new bool[data.Length];
                    else
                        changeSet = null;
                }
            }

            /// <summary>
            /// Gets or sets data layout for access operations.
            /// </summary>
            /// <remarks>
            /// Setting to any new value always causes build order recount and composite value records rebuild. So if
            /// ChangeDataLayout is called on an array member (or somewhere deeper), all other records of the nested array
            /// will also be rebuilt. So ChangeDataLayout on root objects should be exclusively used.
            /// </remarks>
            public DataLayout DataLayout
            {
                get { return dataLayout; }
                set
                {
                    // A layout that compares equal to the current one skips the rebuild.
                    if (dataLayout != value)
                    {
                        HandleLayoutChange(value);
                    }
                }
            }

            private void HandleLayoutChange(DataLayout newLayout)
            {
                DataLayout oldLayout = dataLayout;
                dataLayout = newLayout;
                if (rootRecord != null)
                {
                    // NOTE rebuilding a record structure permanently destroys system consistency in terms of record references,
                    // so this is not usable for any value record outside of root hierarchy
                    Dictionary<Tea2PlusValueRecord, int> oldOffsets =
                        new Dictionary<Tea2PlusValueRecord, int>(dataOffset, ReferenceEqualityComparer.Instance);
                    // The old offsets were copied just above because this map is cleared next, and
                    // ApplyNewLayout reads every old position from that copy. Each built flag is
                    // cleared because Add throws InvalidOperationException on a record that is
                    // already built.
                    foreach (Tea2PlusValueRecord rcd in dataOffset.Keys)
                        // Make sure rebuild will actually rebuild all of them.
                        // Way easier than recounting offsets for whole structure manually.
                        rcd.built = false;
                    dataOffset.Clear();
                    nextOffset = 0;

                    // Offsets are counted again from 0, so nextOffset ends as the storage size
                    // under the new layout.
                    rootRecord.BuildParameterDefinition();

                    // With no data there is nothing to move, and only the offsets change.
                    if (data != null)
                    {
                        byte[] oldData = data;
                        // The change set is recreated empty, so a layout change loses every change
                        // flag.
                        data = new byte[nextOffset];
                        changeSet = new bool[nextOffset];
                        ApplyNewLayout(oldData, oldLayout, oldOffsets, rootRecord);
                    }
                }
            }

            /// <summary>
            /// Checks whether the specified record has been changed since last reset.
            /// </summary>
            /// <param name="record">The record. The record is not validated to be in this storage.</param>
            /// <returns>True if any of record's data values was changed, false otherwise.</returns>
            public bool IsRecordChanged(Tea2PlusValueRecord record)
            {
                ValidateRecordContract(record);
                int index = dataOffset[record];
                // Changes are tracked per byte. A record counts as changed if any byte in its
                // range is flagged.
                return changeSet.Skip(index).Take(record.DataSize).Contains(true);
            }

            /// <summary>
            /// Every access path requires a registered record and non-null Data.
            /// </summary>
            private void ValidateRecordContract(Tea2PlusValueRecord record)
            {
                Check.NotNull.Require(log, record, "record");
                Check.Require(log, dataOffset.ContainsKey(record), "record", "unknown record");
                Check.NotNull.Ensure(log, Data, "Data");
            }

            /// <summary>
            /// Checks whether the specific record within an array has been changed since last reset.
            /// </summary>
            /// <param name="array">The array. The array is not validated to be in this storage.</param>
            /// <param name="record">The record getting checked for changes.</param>
            /// <param name="localOffset">Distance from array root.</param>
            /// <returns>True if any of record's data values was changed, false otherwise.</returns>
            public bool IsRecordInArrayChanged(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);
                // localOffset is measured from the array's stored offset.
                int index = dataOffset[array] + localOffset;
                return changeSet.Skip(index).Take(record.DataSize).Contains(true);
            }

            /// <summary>
            /// Only the array must be registered. The record may be an element with no entry of its
            /// own, addressed by localOffset.
            /// </summary>
            private void ValidateRecordInArrayContract(Tea2PlusArrayRecord array, Tea2PlusValueRecord record)
            {
                Check.NotNull.Require(log, array, "array");
                Check.NotNull.Require(log, record, "record");
                Check.Require(log, dataOffset.ContainsKey(array), "array", "unknown array");
                Check.NotNull.Ensure(log, Data, "Data");
            }

            /// <summary>
            /// Resets changed status of the specified value record. All complex (struct/array) records within,
            /// down to the primitive (leaf) records will be reset, too.
            /// </summary>
            /// <param name="record">The record to reset.</param>
            /// <param name="valueChanged">Changed status.</param>
            public void ResetRecordChanged(Tea2PlusValueRecord record, bool valueChanged)
            {
                // Without data there is nothing to reset. This returns before validation, so an
                // unknown record is accepted here.
                if (Data == null)
                    return;

                ValidateRecordContract(record);
                int index = dataOffset[record];
                // Covers the record's whole byte range, so all nested members are set too.
                for (int i = index; i < index + record.DataSize; i++)
                    changeSet[i] = valueChanged;
            }

            /// <summary>
            /// Resets changed status of the specified value record within an array.
            /// All complex (struct/array) records within, down to the primitive (leaf) records will be reset, too.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record to reset.</param>
            /// <param name="localOffset">Distance from array root.</param>
            /// <param name="valueChanged">Changed status.</param>
            public void ResetRecordInArrayChanged(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset, bool valueChanged)
            {
                if (Data == null)
                    return;

                ValidateRecordInArrayContract(array, record);
                int index = dataOffset[array] + localOffset;
                for (int i = index; i < index + record.DataSize; i++)
                    changeSet[i] = valueChanged;
            }

            /// <summary>
            /// Adds value record to the end of storage, including all its child records. Because all child records are
            /// added, it is advised to add just the root record, as it doesn't leave any component in an orphan state.
            /// </summary>
            /// <param name="record">The record.</param>
            public void Add(Tea2PlusValueRecord record)
            {
                if (record == null)
                    throw new ArgumentNullException("record", "Record cannot be null!");
                
                if (record.built)
                    throw new InvalidOperationException("Cannot change parameter definition after it is built!");
                

                // The first record ever added becomes the root. Later calls, including the
                // recursive calls for members, leave it unchanged.
                if (rootRecord == null)
                // For referenced records, root record may be empty - only for setting data offset on root record
                {
                    rootRecord = record;
                }
                
                if (record.IsStruct)
                {
                    int alignment = GetRecordAlignment(record, dataLayout);
                    // Rounds nextOffset up to a multiple of alignment. Example: nextOffset 5 and
                    // alignment 4 add (4 - 1) % 4 = 3 and give 8, while nextOffset 8 adds 0.
                    nextOffset += (alignment - nextOffset % alignment) % alignment;
                    // The struct offset is recorded after the padding, where its first member starts.
                    dataOffset.Add(record, nextOffset);

                    var structRecord = (IStructRecord)record;
                    foreach (IStructMemberRecord smr in structRecord)
                        Add(smr.ValueRecord as Tea2PlusValueRecord);
                }
                else if (record.IsArray)
                {
                    var array = record as Tea2PlusArrayRecord;

                    // Only the element definition record is added, and only once. It stands for
                    // element 0, and the array shares its offset.
                    Tea2PlusValueRecord element = GetArrayElement(record);
                    Add(element);
                    int elementOffset = dataOffset[element];
                    dataOffset.Add(record, elementOffset); // Arrays have same offset as first item

                    int paddedRecordSize = GetPaddedRecordSize(element, dataLayout);
                    // The other Size - 1 elements get space but no dataOffset entries. Example: a
                    // padded element size of 8 and Size 3 advance nextOffset by 16 past the first
                    // element.
                    nextOffset += paddedRecordSize * (array.Size - 1);
                }
                else if (record.DataSize > 0)
                {
                    // Only leaf records with DataSize above 0 reach this point. Zero-size leaves
                    // take no space and get no dataOffset entry.
                    int alignment2 = AlignmentByNaturalPackingSize(record.NaturalPackingSize);
                    nextOffset += (alignment2 - nextOffset % alignment2) % alignment2;

                    // Here the offset is recorded after padding, as in the struct case.
                    dataOffset.Add(record, nextOffset);
                    nextOffset += record.DataSize;
                }
            }

            private void ApplyNewLayout(byte[] oldData, DataLayout oldLayout,
                Dictionary<Tea2PlusValueRecord, int> oldOffsets, Tea2PlusValueRecord rootRecord)
            {
                UpdateData(oldData, oldLayout, oldOffsets, rootRecord, null, null, null);
            }

            /// <summary>
            /// Walks the rebuilt hierarchy and copies each leaf value from its old position in
            /// oldData to its new position in data. An element record has only one offset entry, so
            /// inside arrays positions are carried as distances from the outermost array, one for
            /// each layout.
            /// </summary>
            private void UpdateData(byte[] oldData, DataLayout oldLayout,
                Dictionary<Tea2PlusValueRecord, int> oldOffsets, Tea2PlusValueRecord record,
                int? oldOffsetFromTopArray, int? newOffsetFromTopArray, Tea2PlusArrayRecord topArray)
            {
                if (record.IsPrimitive && record.DataSize > 0)
                {
                    int newOffset;
                    byte[] recordData = GetRecordData(oldData, oldOffsets, record, oldOffsetFromTopArray,
                        newOffsetFromTopArray, topArray, out newOffset);
                    var primitive = (Tea2PlusPrimitiveRecord)record;
                    // NOTE assuming old and new data layouts are same regarding minbitsize, alignment - only endianness is allowed to be different
                    if (oldLayout.IsBigEndian != DataLayout.IsBigEndian)
                    {
                        // utf8 and iso8859_1 strings are byte sequences and are copied as they
                        // are. Only utf16 needs each 16-bit code unit swapped.
                        if (primitive.IsString)
                        {
                            if (primitive.PrimitiveDataType == PrimitiveDataType.utf16)
                            {
                                ReverseUtf16(recordData);
                            }
                        }
                        else if (primitive.PrimitiveRecordType != PrimitiveRecordType.DateTime) // not 4 bytes
                        {
                            if (oldLayout.IsBigEndian != DataLayout.IsBigEndian)
                                Array.Reverse(recordData);
                        }
                    }

                    recordData.CopyTo(data, newOffset);
                }
                else if (record.IsStruct)
                {
                    // Outside an array both bases are 0. The carried distances are only used when
                    // newOffsetFromTopArray is set.
                    int oldRecordOffset = oldOffsetFromTopArray ?? 0;
                    int newRecordOffset = newOffsetFromTopArray ?? 0;
                    var structRecord = (IStructRecord)record;
                    foreach (IStructMemberRecord smr in structRecord)
                    {
                        var v = smr.ValueRecord as Tea2PlusValueRecord;
                        Check.NotNull.Assert(log, v, "member is not Tea2PlusValueRecord");

                        if (newOffsetFromTopArray != null) // directly within array
                        {
                            // Member distances are measured from the struct in each layout and
                            // added to the struct's base, not to the previous member. Example: a
                            // struct at +16 with a member at +4 old gives an old distance of 20.
                            int oldMemberOffset = oldOffsets[v] - oldOffsets[record];
                            int newMemberOffset = dataOffset[v] - dataOffset[record];
                            oldOffsetFromTopArray = oldRecordOffset + oldMemberOffset;
                            newOffsetFromTopArray = newRecordOffset + newMemberOffset;
                        }

                        UpdateData(oldData, oldLayout, oldOffsets, v, oldOffsetFromTopArray, newOffsetFromTopArray, topArray);
                    }
                }
                else if (record.IsArray)
                {
                    Tea2PlusValueRecord element = GetArrayElement(record);
                    // The outermost array anchors all distances, and nested arrays continue from
                    // the distance already reached.
                    if (newOffsetFromTopArray == null) // first array in hierarchy
                    {
                        newOffsetFromTopArray = 0;
                        oldOffsetFromTopArray = 0;
                        topArray = record as Tea2PlusArrayRecord;
                    }

                    // Old and new strides can differ because padding depends on the alignment
                    // values of each layout.
                    int oldElementSize = GetPaddedRecordSize(element, oldLayout);
                    int newElementSize = GetPaddedRecordSize(element, dataLayout);

                    for (int i = 0; i < ((Tea2PlusArrayRecord) record).Size; i++)
                    {
                        // The same element record is visited again for every index, and only the
                        // carried distances advance.
                        UpdateData(oldData, oldLayout, oldOffsets, element, oldOffsetFromTopArray, newOffsetFromTopArray, topArray);
                        newOffsetFromTopArray += newElementSize;
                        oldOffsetFromTopArray += oldElementSize;
                    }
                }
                else if (record.IsBitField)
                {
                    int newOffset;
                    byte[] recordData = GetRecordData(oldData, oldOffsets, record, oldOffsetFromTopArray, newOffsetFromTopArray, topArray, out newOffset);
                    if (oldLayout.IsBigEndian != DataLayout.IsBigEndian)
                    {
                        // Bit fields are reversed as a whole, like numeric primitives.
                        Array.Reverse(recordData);
                    }
                    recordData.CopyTo(data, newOffset);
                }
                else if (record.IsBlob)
                {
                    int newOffset;
                    byte[] recordData = GetRecordData(oldData, oldOffsets, record, oldOffsetFromTopArray,
                        newOffsetFromTopArray, topArray, out newOffset);
                    // Blobs are byte sequences and keep their byte order.
                    recordData.CopyTo(data, newOffset);
                }
                else
                    throw new ArgumentException(string.Format("Unknown record type: {0}.", record.RecordType));
            }

            /// <summary>
            /// Swaps the two bytes of each 16-bit code unit in place, so the length must be even.
            /// </summary>
            private static void ReverseUtf16(byte[] data)
            {
                for (int i = 0; i < data.Length; i += 2)
                {
                    byte byte1 = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = byte1;
                }
            }

            private byte[] GetRecordData(byte[] oldData, Dictionary<Tea2PlusValueRecord, int> oldOffsets,
                Tea2PlusValueRecord record, int? oldOffsetFromTopArray, int? newOffsetFromTopArray,
                Tea2PlusArrayRecord topArray, out int newRecordOffset)
            {
                int oldOffset;

                // Inside an array, positions are the outermost array's stored offset plus the
                // carried distance. Elsewhere they are the record's own entries in the old and new
                // maps.
                if (oldOffsetFromTopArray != null && newOffsetFromTopArray != null)
                {
                    oldOffset = oldOffsets[topArray] + oldOffsetFromTopArray.Value;
                    newRecordOffset = dataOffset[topArray] + newOffsetFromTopArray.Value;
                }
                else
                {
                    oldOffset = oldOffsets[record];
                    newRecordOffset = dataOffset[record];
                }

                return oldData.Skip(oldOffset).Take(record.DataSize).ToArray();
            }

            /// <summary>
            /// Alignment used for padding in Add and for padded sizes. The layout's alignment
            /// values cap the natural ones.
            /// </summary>
            private int GetRecordAlignment(Tea2PlusValueRecord record, DataLayout layout)
            {
                if (record.IsPrimitive)
                {
                    var primitive = (Tea2PlusPrimitiveRecord)record;

                    if (primitive.IsString)
                    {
                        // Strings with a packing size of 1 align to 1. Other strings take their
                        // packing size, capped by Alignment2.
                        return Math.Min(record.NaturalPackingSize, record.NaturalPackingSize == 1 ? 1 : layout.Alignment2);
                    }
                    else if (primitive.PrimitiveRecordType == PrimitiveRecordType.DateTime)
                    {
                        // DateTime values are read byte by byte and need no alignment.
                        return 1;
                    }
                    else
                    {
                        return GetAlignmentForDataSize(record.DataSize, layout);
                    }
                }
                else if (record.IsStruct)
                {
                    var structRecord = (Tea2PlusStructRecord)record;
                    // An empty struct still aligns to StructAlignment. Max would throw
                    // InvalidOperationException on an empty member sequence.
                    if (structRecord.Members.Count == 0)
                        return layout.StructAlignment;
                    else
                        return Math.Max(layout.StructAlignment, GetMaxMemberAlignment(layout, structRecord));
                }
                else if (record.IsArray)
                {
                    // An array aligns like its element.
                    return GetRecordAlignment(GetArrayElement(record), layout);
                }
                else if (record.IsBitField)
                {
                    return GetAlignmentForDataSize(record.DataSize, layout);
                }
                else if (record.IsBlob)
                {
                    return 1;
                }
                else
                    throw new ArgumentException(string.Format("Unknown record type: {0}.", record.RecordType));
            }

            private static Tea2PlusValueRecord GetArrayElement(Tea2PlusValueRecord record)
            {
                var array = (Tea2PlusArrayRecord)record;
                return array.ElementType as Tea2PlusValueRecord;
            }

            /// <summary>
            /// Only sizes 1, 2, 4 and 8 are valid. The layout can lower the natural alignment but
            /// never raise it. Example: an Alignment4 of 2 aligns a 4-byte value to 2.
            /// </summary>
            private static int GetAlignmentForDataSize(int dataSize, DataLayout layout)
            {
                switch (dataSize)
                {
                    case 1:
                        return 1;
                    case 2:
                        return Math.Min(layout.Alignment2, 2);
                    case 4:
                        return Math.Min(layout.Alignment4, 4);
                    case 8:
                        return Math.Min(layout.Alignment8, 8);
                    default:
                        throw new ArgumentOutOfRangeException("record.DataSize", dataSize, "Invalid data size");
                }
            }

            private int GetMaxMemberAlignment(DataLayout layout, Tea2PlusStructRecord structRecord)
            {
                return GetAllMembers(structRecord).Max(r => GetRecordAlignment(r, layout));
            }

            private static IEnumerable<Tea2PlusValueRecord> GetAllMembers(Tea2PlusStructRecord structRecord)
            {
                return structRecord.Select(kvp => kvp.ValueRecord).Cast<Tea2PlusValueRecord>();
            }

            /// <summary>
            /// The stride of a record when it is repeated in an array.
            /// </summary>
            private int GetPaddedRecordSize(Tea2PlusValueRecord record, DataLayout layout)
            {
                int alignment = GetRecordAlignment(record, layout);

                if (record.IsArray)
                {
                    // The padded element size times the element count.
                    return GetPaddedRecordSize(GetArrayElement(record), layout) * GetArraySize(record);
                }
                else if (record.IsStruct)
                {
                    int sizeSum = 0;
                    var structRecord = (Tea2PlusStructRecord)record;
                    foreach (IStructMemberRecord smr in structRecord)
                    {
                        Tea2PlusValueRecord t = smr.ValueRecord as Tea2PlusValueRecord;
                        Check.NotNull.Assert(log, t, "member is not Tea2PlusValueRecord");

                        sizeSum += GetPaddedRecordSize(t, layout);
                    }
                    // Sums the padded member sizes with no gaps between them, then rounds up to
                    // the struct alignment. Example: members of 1 and 4 bytes with alignment 4 sum
                    // to 5, which rounds to 8.
                    return (alignment - sizeSum % alignment) % alignment + sizeSum;
                }
                else
                {
                    return record.DataSize;
                }
            }

            private static int GetArraySize(Tea2PlusValueRecord record)
            {
                var array = (Tea2PlusArrayRecord)record;
                return array.Size;
            }

            /// <summary>
            /// Used by Add for leaf records. It has the same caps as GetAlignmentForDataSize but is
            /// keyed on NaturalPackingSize.
            /// </summary>
            private int AlignmentByNaturalPackingSize(int packingSize)
            {
                switch (packingSize)
                {
                    case 1:
                        return 1;
                    case 2:
                        return Math.Min(DataLayout.Alignment2, 2);
                    case 4:
                        return Math.Min(DataLayout.Alignment4, 4);
                    case 8:
                        return Math.Min(DataLayout.Alignment8, 8);
                    default:
                        throw new ArgumentOutOfRangeException("packingSize", packingSize, "Invalid packing size");
                }
            }

            /// <summary>
            /// Gets specified record data offset within this storage.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <returns>Record data offset.</returns>
            public int GetStoredRecordOffset(Tea2PlusValueRecord record)
            {
                // Unlike the indexer lookups elsewhere, a missing record here is logged and raised
                // as InternalAPCIPlusException.
                int offset;
                bool found = dataOffset.TryGetValue(record, out offset);
                if (found)
                    return offset;

                throw log.Error(new InternalAPCIPlusException("This record has no index in it's storage."));
            }

            /// <summary>
            /// Gets distance of specified array member within specified storage.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The array member.</param>
            /// <param name="index">The index.</param>
            /// <returns>Record distance.</returns>
            public int GetOffsetInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int index)
            {
                // The member's position inside element 0, measured from the array start.
                int recordOffsetWithin = dataOffset[record] - dataOffset[array];
                if (index == 0)
                {
                    return recordOffsetWithin;
                }

                // Later elements lie one padded element stride apart. Example: a member at +4, a
                // stride of 12 and index 2 give 28.
                int paddedRecordSize = GetPaddedRecordSize(array.ElementType as Tea2PlusValueRecord, dataLayout);
                int indexOffset = paddedRecordSize * index;
                return indexOffset + recordOffsetWithin;
            }

            /// <summary>
            /// Gets data value of specified primitive record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <returns>Value.</returns>
            public PrimitiveValue GetValue(Tea2PlusValueRecord record)
            {
                ValidateRecordContract(record);

                Check.Require(log, record is IPrimitiveRecord, "record", "illegal record");

                int index = dataOffset[record];

                return GetValueByRecordAndOffset(record, index);
            }

            /// <summary>
            /// Gets numeric data value of specified primitive record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <returns>Raw data in little endiand.</returns>
            internal byte[] GetRawValueLE(Tea2PlusValueRecord record)
            {
                ValidateRecordContract(record);
                
                var offset = dataOffset[record];
                
                return GetRawValueByRecordAndOffsetLE(record, offset);
            }

            /// <summary>
            /// Gets data value of specified primitive record within an array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="localOffset">Distance from the record to array root.</param>
            /// <returns>Value.</returns>
            public PrimitiveValue GetValueInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);

                Check.Require(log, record is IPrimitiveRecord, "record", "illegal record");

                int offset = dataOffset[array] + localOffset;

                return GetValueByRecordAndOffset(record, offset);
            }

            /// <summary>
            /// Gets data value of specified numeric record within an array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="localOffset">Distance from the record to array root.</param>
            /// <returns>Raw data in little endian.</returns>
            internal byte[] GetRawValueInArrayLE(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);
                
                int offset = dataOffset[array] + localOffset;
                
                return GetRawValueByRecordAndOffsetLE(record, offset);
            }

            /// <summary>
            /// Gets a data byte from a blob record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <param name="index">Byte index within blob.</param>
            /// <returns>Byte value at specified index.</returns>
            public byte GetByteInBlob(Tea2PlusBlobRecord record, int index)
            {
                ValidateRecordContract(record);

                // index counts from the start of the blob.
                int offset = dataOffset[record] + index;
                return Data[offset];
            }

            /// <summary>
            /// Gets value of specified data byte of a blob in array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="localOffset">Distance from the record to array root.</param>
            /// <returns>Byte at specified index.</returns>
            public byte GetByteInBlobInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);

                Check.Require(log, record is IBlobRecord, "record", "illegal record");

                // localOffset already addresses the byte itself.
                int offset = dataOffset[array] + localOffset;
                return Data[offset];
            }

            private PrimitiveValue GetValueByRecordAndOffset(Tea2PlusValueRecord record, int offset)
            {
                var thisRecordData = new byte[record.DataSize];
                Array.Copy(Data, offset, thisRecordData, 0, record.DataSize);
                var primitive = record as IPrimitiveRecord;

                // Strings and DateTime values are stored byte by byte and are never reversed here.
                if (!(primitive is IStringRecord || primitive is IDateTimeRecord))
                {
                    // True when the layout's byte order differs from the host's, since
                    // BitConverter reads in host order. Example: on a little-endian host with a
                    // big-endian layout, uInt16 bytes 01 02 are reversed to 02 01 and read as 258.
                    if (DataLayout.IsBigEndian != !BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(thisRecordData);
                    }
                }
                
                // utf16 is decoded using the layout's byte order.
                if (primitive.PrimitiveDataType == PrimitiveDataType.utf16)
                    return ConvertFromBytesUtf16(thisRecordData, DataLayout.IsBigEndian);
                else
                    return ConvertFromBytes(primitive.PrimitiveDataType, thisRecordData);
            }

            /// <summary>
            /// Returns a copy of the raw little endian bytes in the underlaying data store for this record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <param name="offset">Offset in the underlaying data store.</param>
            /// <returns>A copy of the raw value data for the record.</returns>
            internal byte[] GetRawValueByRecordAndOffsetLE(Tea2PlusValueRecord record, int offset)
            {
                var thisRecordData = new byte[record.DataSize];
                
                Array.Copy(Data, offset, thisRecordData, 0, record.DataSize);

                // Unlike GetValueByRecordAndOffset, this ignores host byte order. Big-endian data
                // is always reversed, so the result is little-endian on any host. Strings and
                // blobs are returned as they are stored.
                if (!(record is IStringRecord) && !record.IsBlob)
                {
                    if (DataLayout.IsBigEndian)
                    {
                        Array.Reverse(thisRecordData);
                    }
                }

                return thisRecordData;
            }

            /// <summary>
            /// Sets data value of specified primitive record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <param name="value">New value.</param>
            public void SetValue(Tea2PlusValueRecord record, PrimitiveValue value)
            {
                ValidateRecordContract(record);

                Check.Require(log, record is IPrimitiveRecord, "record", "illegal record");
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[record];
                SetValueByRecordAndOffset(record, value, offset);
            }

            /// <summary>
            /// Sets numeric value of specified primitive record.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <param name="value">Raw data to set in little endian.</param>
            public void SetRawValueLE(Tea2PlusValueRecord record, byte[] value)
            {
                ValidateRecordContract(record);
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[record];
                SetRawValueByRecordAndOffsetLE(record, value, offset);
            }

            /// <summary>
            /// Sets data value of specified primitive record within an array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="value">New value.</param>
            /// <param name="localOffset">Distance from the record to the root of array.</param>
            public void SetValueInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, PrimitiveValue value, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);

                Check.Require(log, record is IPrimitiveRecord, "record", "illegal record");
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[array] + localOffset;
                SetValueByRecordAndOffset(record, value, offset);
            }

            /// <summary>
            /// Sets numeric value of specified primitive record within an array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="value">The raw bytes to place in the data storage in little endian.</param>
            /// <param name="localOffset">Distance from the record to the root of array.</param>
            public void SetRawValueInArrayLE(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, byte[] value, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[array] + localOffset;
                SetRawValueByRecordAndOffsetLE(record, value, offset);
            }

            private void SetValueByRecordAndOffset(Tea2PlusValueRecord record, PrimitiveValue value, int offset)
            {
                var ipr = record as IPrimitiveRecord;
                byte[] newData;
                // utf16 is encoded directly in the layout's byte order, not in host order.
                if (ipr.PrimitiveDataType == PrimitiveDataType.utf16)
                {
                    newData = ConvertToBytesUtf16(value, record.DataSize, DataLayout.IsBigEndian);
                }
                else
                {
                    // Numeric values come out of BitConverter in host order and are swapped below
                    // when the layout differs.
                    newData = ConvertToBytes(ipr.PrimitiveDataType, value, record.DataSize);
                }

                if (!(ipr is IStringRecord)) // Actually the byte-oriented datatypes, but strings are special due to obfuscation
                {
                    // If .NET and ECU are not the same endianness then reverse the byte order.
                    if (DataLayout.IsBigEndian != !BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(newData);
                    }
                }

                // Change flags must be computed before the copy, so that the new bytes are
                // compared with the stored ones.
                UpdateChangedStatus(newData, offset);
                Array.Copy(newData, 0, Data, offset, newData.Length);
            }

            private void SetRawValueByRecordAndOffsetLE(Tea2PlusValueRecord record, byte[] value, int offset)
            {
                if (!(record is IStringRecord) && !record.IsBlob) // Actually the byte-oriented datatypes, but strings are special due to obfuscation
                {
                    // The caller's array is reversed in place from little-endian into the stored
                    // big-endian order.
                    if (DataLayout.IsBigEndian)
                    {
                        Array.Reverse(value);
                    }
                }

                // Must run before the copy, for the same reason as in SetValueByRecordAndOffset.
                UpdateChangedStatus(value, offset);
                Array.Copy(value, 0, Data, offset, value.Length);
            }

            private void UpdateChangedStatus(byte[] value, int offset)
            {
                // A byte is flagged when its new value differs or when it was already flagged, so
                // writing an unchanged value never clears a flag. Flags are cleared only by
                // ResetRecordChanged and by replacing Data or the layout.
                Array.Copy(value.Select((val, index) => Data[offset + index] != val || changeSet[offset + index]).ToArray(),
                    0, changeSet, offset, value.Length);
            }

            /// <summary>
            /// Gets data array of specified primitive record array.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <returns>Array of values.</returns>
            /// <remarks><see cref="IArrayRecord"/> has methods to obtain value and metadata. The data from reading data
            /// storage is combined to create one single array instead.</remarks>
            public PrimitiveArray GetArray(Tea2PlusValueRecord record)
            {
                ValidateRecordContract(record);

                Check.Require(log, record is IArrayRecord, "record", "illegal record");

                var offset = dataOffset[record];

                return GetArrayByRecordAndOffset(record, offset);
            }

            /// <summary>
            /// Gets data array of specified primitive record array element.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="localOffset">Distance from the record to array root.</param>
            /// <returns>Array of values.</returns>
            /// <remarks><see cref="IArrayRecord"/> has methods to obtain value and metadata. The data from reading data
            /// storage is combined to create one single array instead.</remarks>
            public PrimitiveArray GetArrayInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset)
            {
                ValidateRecordInArrayContract(array, record);

                Check.Require(log, record is IArrayRecord, "record", "illegal record");

                int offset = dataOffset[array] + localOffset;

                return GetArrayByRecordAndOffset(record, offset);
            }

            private PrimitiveArray GetArrayByRecordAndOffset(Tea2PlusValueRecord record, int offset)
            {
                var arrayRecord = record as IArrayRecord;
                // Only arrays of primitive elements are accepted.
                var primitive = GetArrayElement(record) as IPrimitiveRecord ?? throw new ArgumentException("Illegal record!", "record");
                // Elements are taken as contiguous, with a stride of DataSize divided by the
                // element count. Example: DataSize 12 and Size 3 give 4. A Size of 0 throws
                // DivideByZeroException.
                int elementSize = record.DataSize/arrayRecord.Size;

                var formula = (ICompuMethodFormula)new IdenticalCompuMethodFormula("F1");
                Unit defaultUnit = null;
                // Scalar elements go through their internal-to-physical formula, then into their
                // default unit when one is set.
                if (primitive.IsScalar)
                {
                    var scalarRecord = (IScalarRecord) primitive;
                    formula = scalarRecord.CompuMethod.InternalToPhysicalFormula;
                    defaultUnit = ((Tea2PlusScalarRecord)primitive).DefaultUnit;
                }

                Array values = new PrimitiveValue[arrayRecord.Size];
                // The buffer is reused for every element, and each iteration overwrites all of it.
                var thisElementData = new byte[elementSize];
                for (int i = 0; i < arrayRecord.Size; i++)
                {
                    Array.Copy(Data, offset + i*elementSize, thisElementData, 0, elementSize);

                    if (!(primitive is IStringRecord))
                        // Actually the byte-oriented datatypes, but strings are special due to obfuscation
                    {
                        // If .NET and ECU are not the same endianness then reverse the byte order.
                        if (DataLayout.IsBigEndian != !BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(thisElementData);
                        }
                    }

                    var val = primitive.PrimitiveDataType == PrimitiveDataType.utf16
                        ? ConvertFromBytesUtf16(thisElementData, DataLayout.IsBigEndian)
                        : ConvertFromBytes(primitive.PrimitiveDataType, thisElementData);
                    var cval = formula.Compute(val);

                    if (defaultUnit != null)
                        cval = AutoConverter.Convert(cval, defaultUnit);

                    values.SetValue(cval, i);
                }

                return (PrimitiveArray)values;
            }

            /// <summary>
            /// Sets value of specified data byte of a blob.
            /// </summary>
            /// <param name="record">The record.</param>
            /// <param name="index">Byte index.</param>
            /// <param name="value">New value.</param>
            public void SetByteInBlob(Tea2PlusBlobRecord record, int index, byte value)
            {
                ValidateRecordContract(record);
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[record] + index;
                // The flag is updated before the write, so the comparison sees the old byte.
                UpdateChangedStatus(new byte[] { value }, offset);
                Data[offset] = value;
            }

            /// <summary>
            /// Sets value of specified data byte of a blob in array.
            /// </summary>
            /// <param name="array">The array.</param>
            /// <param name="record">The record.</param>
            /// <param name="localOffset">Distance from the record to array root.</param>
            /// <param name="value">New value.</param>
            public void SetByteInBlobInArray(Tea2PlusArrayRecord array, Tea2PlusValueRecord record, int localOffset, byte value)
            {
                ValidateRecordInArrayContract(array, record);

                Check.Require(log, record is IBlobRecord, "record", "illegal record");
                Check.NotNull.Require(log, value, "value");

                int offset = dataOffset[array] + localOffset;
                
                UpdateChangedStatus(new byte[] { value }, offset);
                Data[offset] = value;
            }

            #region Other Methods

            /// <summary>
            /// Gets primitive record type by primitive data type.
            /// </summary>
            /// <param name="type">Primitive data type.</param>
            /// <returns>Primitive record type.</returns>
            public static Type GetPrimitiveType(PrimitiveDataType type)
            {
                // All three string encodings map to string.
                switch (type)
                {
                    case PrimitiveDataType.uInt8:
                        return typeof(byte);
                    case PrimitiveDataType.uInt16:
                        return typeof(ushort);
                    case PrimitiveDataType.uInt32:
                        return typeof(uint);
                    case PrimitiveDataType.uInt64:
                        return typeof(ulong);
                    case PrimitiveDataType.sInt8:
                        return typeof(sbyte);
                    case PrimitiveDataType.sInt16:
                        return typeof(short);
                    case PrimitiveDataType.sInt32:
                        return typeof(int);
                    case PrimitiveDataType.sInt64:
                        return typeof(long);
                    case PrimitiveDataType.boolean:
                        return typeof(bool);
                    case PrimitiveDataType.float32:
                        return typeof(float);
                    case PrimitiveDataType.float64:
                        return typeof(double);
                    case PrimitiveDataType.utf8:
                        return typeof(string);
                    case PrimitiveDataType.utf16:
                        return typeof(string);
                    case PrimitiveDataType.iso8859_1:
                        return typeof(string);
                    default:
                        throw new ArgumentOutOfRangeException("type", "Illegal record!");
                }
            }

            internal static PrimitiveValue ConvertFromBytes(PrimitiveDataType type, byte[] rawData)
            {
                Check.NotNull.Require(log, rawData, "rawData");

                switch (type)
                {
                    case PrimitiveDataType.uInt8:
                        // Only the first byte is read.
                        return rawData[0];
                    case PrimitiveDataType.uInt16:
                        return BitConverter.ToUInt16(rawData, 0);
                    case PrimitiveDataType.uInt32:
                        return BitConverter.ToUInt32(rawData, 0);
                    case PrimitiveDataType.uInt64:
                        return BitConverter.ToUInt64(rawData, 0);
                    case PrimitiveDataType.sInt8:
                        return (sbyte) rawData[0];
                    case PrimitiveDataType.sInt16:
                        return BitConverter.ToInt16(rawData, 0);
                    case PrimitiveDataType.sInt32:
                        return BitConverter.ToInt32(rawData, 0);
                    case PrimitiveDataType.sInt64:
                        return BitConverter.ToInt64(rawData, 0);
                    case PrimitiveDataType.boolean:
                        return BitConverter.ToBoolean(rawData, 0);
                    case PrimitiveDataType.float32:
                        return BitConverter.ToSingle(rawData, 0);
                    case PrimitiveDataType.float64:
                        return BitConverter.ToDouble(rawData, 0);
                    case PrimitiveDataType.utf8:
                        string value = System.Text.Encoding.UTF8.GetString(rawData);
                        int firstTermination = value.IndexOf('\0');
                        // Fixed-length string fields end at the first NUL, so the trailing fill is
                        // dropped.
                        return firstTermination == -1 ? value : value.Substring(0, firstTermination);
                    case PrimitiveDataType.iso8859_1:
                        string latin1Value = System.Text.Encoding.Latin1.GetString(rawData);
                        int latin1FirstTermination = latin1Value.IndexOf('\0');
                        return latin1FirstTermination == -1 ? latin1Value : latin1Value.Substring(0, latin1FirstTermination);
                    case PrimitiveDataType.DateTime:
                        return ToDateTimeUtc(rawData);
                    default:
                        throw new ArgumentOutOfRangeException("type", "Illegal record!");
                }
            }

            /// <summary>
            /// Reads bytes 0 to 5. When every byte is 0xFF there is no value, and
            /// UnavailableDateException is raised before any range check.
            /// </summary>
            private static PrimitiveValue ToDateTimeUtc(byte[] data)
            {
                // If every data byte is 255 then the parameter value is "don't care".
                if (data.All((d) => d.Equals(0xFF)))
                    throw new UnavailableDateException("No value was available.");

                // The range limits below is quoted from the SIS.
                if (data[0] > 250)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid year: {0}. Year + offset (1985) must be in the range 1985-2235", data[0])));

                if (data[1] < 1 || data[1] > 12)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid month: {0}. Month must be in the range 1-12", data[1])));

                if (data[2] < 1 || data[2] > 127)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid day: {0}. Day must be in the range 1-127", data[2])));

                if (data[3] > 23)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid hour: {0}. Hour must be in the range 0-23", data[3])));

                if (data[4] < 0 || data[4] > 59)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid minute: {0}. Minute must be in the range 1-59", data[4])));

                if (data[5] < 0 || data[5] > 239)
                    throw log.Error(new InvalidDateFormatException(string.Format(
                        "Invalid second: {0}. Second must be in the range 1-239", data[5])));

                // Example: a year byte of 40 gives 2025.
                int year = data[0] + 1985;
                int month = data[1];
                // The day is the stored byte divided by 4 and rounded up. Bytes 1 to 4 give day 1
                // and 120 gives 30. Bytes 125 to 127 give 32, which the constructor below rejects.
                int day = (int) Math.Ceiling(data[2]/4f);
                int hour = data[3];
                int minute = data[4];
                // The second is the stored byte divided by 4 and rounded down, so 239 gives 59.
                int second = (int) Math.Floor(data[5]/4f);

                try
                {
                    // Impossible dates, such as day 31 in a 30-day month, throw here and are
                    // rethrown as InvalidDateFormatException.
                    return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
                }
                catch (Exception x)
                {
                    throw log.Error(new InvalidDateFormatException("Invalid date.", x));
                }
            }

            internal static PrimitiveValue ConvertFromBytesUtf16(byte[] rawData, bool isBigEndian)
            {
                Check.NotNull.Require(log, rawData, "rawData");

                string value;
                if (isBigEndian)
                {
                    value = System.Text.Encoding.BigEndianUnicode.GetString(rawData);
                }
                else
                {
                    value = System.Text.Encoding.Unicode.GetString(rawData);
                }

                int firstTermination = value.IndexOf('\0');
                return firstTermination == -1 ? value : value.Substring(0, firstTermination);
            }

            internal static byte[] ConvertToBytes(PrimitiveDataType type, PrimitiveValue value, int dataLength)
            {
                Check.NotNull.Require(log, value, "value");

                byte[] result = null;

                switch (type)
                {
                    case PrimitiveDataType.uInt8:
                        return new [] { (byte)value };
                    case PrimitiveDataType.uInt16:
                        return BitConverter.GetBytes((ushort)value);
                    case PrimitiveDataType.uInt32:
                        return BitConverter.GetBytes((uint)value);
                    case PrimitiveDataType.uInt64:
                        return BitConverter.GetBytes((ulong)value);
                    case PrimitiveDataType.sInt8:
                        return new[] { (byte)((sbyte)value) };
                    case PrimitiveDataType.sInt16:
                        return BitConverter.GetBytes((short)value);
                    case PrimitiveDataType.sInt32:
                        return BitConverter.GetBytes((int)value);
                    case PrimitiveDataType.sInt64:
                        return BitConverter.GetBytes((long)value);
                    case PrimitiveDataType.boolean:
                        return BitConverter.GetBytes((bool)value);
                    case PrimitiveDataType.float32:
                        return BitConverter.GetBytes((float)value);
                    case PrimitiveDataType.float64:
                        return BitConverter.GetBytes((double)value);
                    case PrimitiveDataType.utf8:
                        // The field is zero-filled to dataLength. An encoding longer than that
                        // makes CopyTo throw ArgumentException.
                        result = new byte[dataLength];
                        System.Text.Encoding.UTF8.GetBytes((string)value).CopyTo(result, 0);
                        return result;
                    case PrimitiveDataType.iso8859_1:
                        result = new byte[dataLength];
                        System.Text.Encoding.Latin1.GetBytes((string)value).CopyTo(result, 0);
                        return result;
                    default:
                        throw new ArgumentOutOfRangeException("type", "Illegal record!");
                }
            }

            internal static byte[] ConvertToBytesUtf16(PrimitiveValue value, int dataLength, bool isBigEndian)
            {
                Check.NotNull.Require(log, value, "value");

                // Zero-filled to dataLength, and a longer encoding makes CopyTo throw
                // ArgumentException.
                var result = new byte[dataLength];
                if (isBigEndian)
                {
                    System.Text.Encoding.BigEndianUnicode.GetBytes((string)value).CopyTo(result, 0);
                }
                else
                {
                    System.Text.Encoding.Unicode.GetBytes((string)value).CopyTo(result, 0);
                }

                return result;
            }

            #endregion

            #region Internal methods

            internal ParameterDataStorage Clone(Tea2PlusValueRecord rootRecord)
            {
                var clone = new ParameterDataStorage();
                // The clone gets a root only when the source had one, and that root is the new
                // record passed in.
                if (this.rootRecord != null)
                {
                    clone.rootRecord = rootRecord;
                }

                if (data != null)
                {
                    // Data and change flags are copied, so edits to the clone never reach the
                    // source storage.
                    clone.data = (byte[]) data.Clone();
                }

                if (changeSet != null)
                {
                    clone.changeSet = (bool[]) changeSet.Clone();
                }

                clone.dataLayout = dataLayout;

                // The keys are still the original records here, and UpdateClone replaces each one
                // as its clone is made.
                foreach (KeyValuePair<Tea2PlusValueRecord, int> entry in dataOffset)
                {
                    clone.dataOffset.Add(entry.Key, entry.Value);
                }

                clone.nextOffset = nextOffset;

                return clone;
            }

            internal void UpdateClone(Tea2PlusValueRecord original, Tea2PlusValueRecord clone)
            {
                if (dataOffset != null)
                {
                    // The dictionary indexer throws KeyNotFoundException when original has no
                    // entry, as with a zero-size leaf.
                    int offset = dataOffset[original];
                    dataOffset.Remove(original);
                    dataOffset.Add(clone, offset);
                }
            }

            internal Tea2PlusValueRecord RootRecord
            {
                get { return rootRecord; }
            }

            #endregion
        }
    }
}
