/*
 * Represents a bitfield value as one DataStorage shared by a list of member records, each reading
 * and writing its own bits of that storage. A table bitfield keeps one double per byte, while a
 * single-value bitfield keeps the whole packed integer in one slot. Values enter through SetValue
 * and are read whole through BitField or as raw slots through DataArray. Change flags live in the
 * shared storage, so member writes and the record-level reset calls act on the same flags.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

/// <summary>
/// BitFieldRecord implement the record of a Tea2DataSource bitfield that is either a table
/// or a single value. In case of a bitfield that is a table each individual signal is represented
/// by array of doubles. In case of a single value the underlying byte(s) is represented as an uint64
/// </summary>
internal class BitFieldRecord : IBitFieldRecord, IHaveStorage
{
    private readonly bool isTableType;
    private readonly DataStorage storage;
    private readonly List<BitFieldMemberRecord> members = new List<BitFieldMemberRecord>();

    public BitFieldRecord(IBitFieldSignalDetails bitFieldDetails, bool isTableType)
    {
        this.isTableType = isTableType;
        // A table gets one slot per byte (3 bytes give 3 slots); otherwise one slot holds the
        // packed value. No array is allocated here, so HasValue stays false until storage is
        // filled.
        this.storage = new DataStorage(isTableType ? bitFieldDetails.NumberOfBytes : 1);

        // DataSize is the byte count in both layouts, even when storage has a single slot.
        DataSize = bitFieldDetails.NumberOfBytes;

        foreach (BitFieldMember member in bitFieldDetails.Members)
        {
            // Every member gets this same storage instance, so a member write changes this
            // record's value and flags.
            this.members.Add(new BitFieldMemberRecord(member, storage, isTableType));
        }
    }

    #region IValueRecord Members

    private BitFieldRecord(BitFieldRecord other)
    {
        this.isTableType = other.isTableType;
        this.DataSize = other.DataSize;
        // The storage is cloned first and each member is rebuilt on the clone, so writes through
        // the copy's members never touch the original storage.
        this.storage = (DataStorage)other.storage.Clone();

        foreach (IBitFieldMemberRecord member in other)
        {
            this.members.Add(new BitFieldMemberRecord((BitFieldMemberRecord)member, this.storage));
        }
    }

    public RecordType RecordType
    {
        get
        {
            return RecordType.BitField;
        }
    }

    public bool IsPrimitive { get { return false; } }
    public bool IsStruct { get { return false; } }
    public bool IsArray { get { return false; } }
    public bool IsMatrix { get { return false; } }
    public bool IsAxis { get { return false; } }
    public bool IsBitField { get { return true; } }
    public bool IsBlob { get { return false; } }

    public bool HasValue { get { return storage.HasValue; } }

    public bool IsValueChanged
    {
        get
        {
            // Reading change state without a value throws, unlike the reset methods below, which
            // do nothing when no flags exist.
            if (!storage.HasValue)
            {
                throw new InvalidOperationException("The value record does not have a value.");
            }

            return storage.IsAnyValueChanged();
        }
    }

    public void ResetValueChanged()
    {
        // Replaces the flag array with all false; without a loaded value this is a no-op.
        storage.ResetAllChanged(false);
    }

    public void SetValueChanged()
    {
        storage.ResetAllChanged(true);
    }

    public int DataSize
    {
        get;
        private set;
    }

    #endregion

    #region IEnumerable<IBitfieldMember> Members

    public IEnumerator<IBitFieldMemberRecord> GetEnumerator()
    {
        return members.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    #region IBitFieldRecord Members

    public IDictionary<string, IBitFieldMemberRecord> Members
    {
        get
        {
            // A new sorted copy keyed by identifier is built on every call; two members with the
            // same identifier make Add throw ArgumentException.
            SortedList<string, IBitFieldMemberRecord> result = new SortedList<string, IBitFieldMemberRecord>();
            foreach (var member in members)
            {
                result.Add(member.Identifier, member);
            }

            return result;
        }
    }

    IBitFieldMemberRecord IBitFieldRecord.this[string name]
    {
        get
        {
            return this[name];
        }
    }

    public ulong BitField
    {
        // For a table, the byte slots are packed into one ulong and each must hold a whole value
        // from 0 to 255. Otherwise slot 0 must be integral: 5.0 gives 5, while 5.5 throws
        // InvalidOperationException.
        get { return this.storage.GetUlongValue(this.isTableType); }
    }

    #endregion

    #region IArrayRecord Members

    public int Size { get { return DataSize; } }

    public BitFieldMemberRecord this[string name]
    {
        get
        {
            // Lookup is a linear, case-sensitive scan; a missing name throws ArgumentException
            // rather than returning null.
            int index = GetIndex(name);
            if (index > -1)
            {
                return members[index];
            }

            throw new ArgumentException(string.Format("Member {0} does not exist in struct!", name));
        }
    }

    private int GetIndex(string name)
    {
        return this.members.FindIndex(m => m.Identifier.Equals(name));
    }

    #endregion

    #region ICollection Members

    private int Count { get { return this.members.Count; } }

    #endregion
    #region IEquatable<IValueRecord> Members

    public override int GetHashCode()
    {
        // Hashing only the member count keeps equal records hashing alike, since Equals requires
        // equal counts.
        return Count.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return (Equals(obj as BitFieldRecord));
    }

    public bool Equals(IValueRecord other)
    {
        return (Equals(other as BitFieldRecord));
    }

    public bool Equals(BitFieldRecord other)
    {
        // A null other yields a null count, which never equals Count, so null compares unequal.
        if (Count != other?.Count || DataSize != other.DataSize)
        {
            return false;
        }

        // Members are compared in order; the storage itself is not compared here.
        return members.SequenceEqual(other.members);
    }

    #endregion

    #region ICloneable members

    public object Clone()
    {
        return new BitFieldRecord(this);
    }

    #endregion

    #region IEquatable<IValueRecord> Members

    public bool DefinitionEquals(IValueRecord other)
    {
        return DefinitionEquals(other as BitFieldRecord);
    }

    private bool DefinitionEquals(BitFieldRecord other)
    {
        if (Count != other?.Count || DataSize != other.DataSize)
        {
            return false;
        }

        for (int i = 0; i < Count; ++i)
        {
            // Definitions match only when members line up by position with the same identifier and
            // matching value-record definitions; values are not compared.
            if (!members[i].Identifier.Equals(other.members[i].Identifier) ||
                !members[i].ValueRecord.DefinitionEquals(other.members[i].ValueRecord))
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Not Supported, implemented due to interface
    /// </summary>
    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportValueItem()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    /// <summary>
    /// Not Supported, implemented due to interface
    /// </summary>
    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportValueItem(bool useDefaultCaptions)
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    /// <summary>
    /// Not Supported, implemented due to interface
    /// </summary>
    [Obsolete("Not Supported, implemented due to interface")]
    public void ImportValueItem(XElement item)
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    /// <summary>
    /// Not Supported, implemented due to interface
    /// </summary>
    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportDefinitionItem()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    /// <summary>
    /// Not Supported, implemented due to interface
    /// </summary>
    [Obsolete("Not Supported, implemented due to interface")]
    public IEnumerable<XElement> ExportGlobalObjectsFromRecord()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }
    #region IValueParameter Members

    private Tea2Parameter parameter;
    public Tea2Parameter Parameter
    {
        get
        {
            return parameter;
        }
        set
        {
            // Only the first assignment takes effect and is pushed down to every member's value
            // record; later assignments are ignored without error.
            if (Parameter == null)
            {
                parameter = value;
                foreach (var member in members)
                {
                    member.ValueRecord.Parameter = value;
                }
            }
        }
    }

    #endregion
    #region IValueRecord Members

    public double[] DataArray
    {
        // Returns the storage's own array, so writes into it change the value without raising any
        // change flag.
        get { return this.storage.ValueArray; }
    }

    /// <summary>
    /// Sets the value array.
    /// </summary>
    /// <param name="values">The values.</param>
    public void SetValue(double[] values)
    {
        // The array must have exactly the storage's slot count (NumberOfBytes for a table, 1
        // otherwise), or InvalidOperationException is thrown. It is kept as given, and all change
        // flags start false.
        storage.CreateInitialStorage(values);
    }
    #endregion
}
