/*
 * Models a struct-shaped value as one DataStorage plus an ordered list of member records built
 * from bit-field signal details. Every member is handed the same storage instance, so HasValue and
 * the change flags are answered for the whole storage at once. Members can be looked up by
 * identifier or by position. Cloning copies the storage first and then rebuilds the members over
 * that copy. The Parameter is taken once and passed on to each member's value record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

#nullable enable

/// <summary>
/// Each member's offset and width come from its BitFieldMember, while the bytes themselves stay in
/// the single storage field.
/// </summary>
internal sealed class StructRecord : IStructRecord, ValueRecord, IImportExportParameterValueRecord, IHaveStorage
{
    private readonly DataStorage storage;

    private Tea2Parameter? parameter;

    private readonly List<StructMemberRecord> members = new();

    public StructRecord(IBitFieldSignalDetails structDetails, bool isTableType)
    {
        DataSize = structDetails.NumberOfBytes;
        // Table types get a storage built with the struct's byte count, and other types get one
        // built with 1; for example, NumberOfBytes 4 gives 4 when isTableType is true and 1 when
        // it is false.
        storage = new DataStorage(isTableType ? DataSize : 1);
        foreach (BitFieldMember member in structDetails.Members)
        {
            // Members are added in the order the details list them, and that order drives the
            // integer indexer, enumeration and both equality checks.
            members.Add(new StructMemberRecord(member, storage, isTableType));
        }
    }

    public RecordType RecordType => RecordType.Struct;

    public bool IsPrimitive => false;
    public bool IsStruct => true;
    public bool IsArray => false;
    public bool IsMatrix => false;
    public bool IsAxis => false;
    public bool IsBitField => false;
    public bool IsBlob => false;

    public bool HasValue => storage.HasValue;

    public bool IsValueChanged
    {
        get
        {
            // Asking before any value exists throws instead of reporting false, so callers should
            // check HasValue first.
            if (!storage.HasValue)
            {
                throw new InvalidOperationException("The value record does not have a value.");
            }
            return storage.IsAnyValueChanged();
        }
    }

    /// <summary>
    /// Reset and set share one storage call that differs only by its flag, and it covers every
    /// member because they all sit on the same storage.
    /// </summary>
    public void ResetValueChanged() => storage.ResetAllChanged(false);

    public void SetValueChanged() => storage.ResetAllChanged(true);

    public int DataSize { get; }

    public IEnumerator<IStructMemberRecord> GetEnumerator() => members.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public IDictionary<string, IStructMemberRecord> Members
    {
        get
        {
            // A new SortedList is built on each call, so entries come back ordered by identifier
            // rather than by declaration. Editing it leaves the record unchanged, and two members
            // with the same identifier would make Add throw ArgumentException.
            IDictionary<string, IStructMemberRecord> result = new SortedList<string, IStructMemberRecord>();
            foreach (var m in members)
            {
                result.Add(m.Identifier, m);
            }

            return result;
        }
    }

    IStructMemberRecord IStructRecord.this[string name] => this[name];

    public StructMemberRecord this[string name]
    {
        get
        {
            var index = GetIndex(name);
            if (index > -1)
            {
                return members[index];
            }

            throw new ArgumentException($"Member {name} does not exist in struct!");
        }
    }

    /// <summary>
    /// The match uses string.Equals, which is ordinal and case-sensitive. The first matching member
    /// wins, and -1 means there is no match, which the name indexer turns into an
    /// ArgumentException.
    /// </summary>
    private int GetIndex(string name) => members.FindIndex(m => m.Identifier.Equals(name));

    IStructMemberRecord IStructRecord.this[int index] => this[index];

    public StructMemberRecord this[int index]
    {
        get
        {
            // An out-of-range position raises InvalidOperationException here, not
            // ArgumentOutOfRangeException.
            if (index < 0 || index >= members.Count)
            {
                throw new InvalidOperationException("Index out of range!");
            }
            return members[index];
        }
    }

    public int Count => members.Count;

    /// <summary>
    /// The hash uses only the member count, which stays consistent with Equals because equal
    /// records always have equal counts.
    /// </summary>
    public override int GetHashCode() => Count.GetHashCode();

    public override bool Equals(object? obj) => Equals(obj as StructRecord);

    public bool Equals(IValueRecord? other) => Equals(other as StructRecord);

    /// <summary>
    /// A null other makes other?.Count null, and comparing an int with a null int? is false, so
    /// null never equals. The members are compared pairwise and in order with their own Equals.
    /// </summary>
    public bool Equals(StructRecord? other) =>
        Count == other?.Count && DataSize == other.DataSize && members.SequenceEqual(other.members);

    private StructRecord(StructRecord other)
    {
        DataSize = other.DataSize;
        // The storage is copied before the members are rebuilt so that each copied member can be
        // bound to the clone's storage and not to the original's.
        storage = (DataStorage) other.storage.Clone();
        foreach (IStructMemberRecord m in other)
        {
            members.Add(new StructMemberRecord((StructMemberRecord) m, storage));
        }
    }

    public object Clone() => new StructRecord(this);

    public bool DefinitionEquals(IValueRecord? other) => DefinitionEquals(other as StructRecord);

    /// <summary>
    /// This compares structure only, namely count, byte size, and the identifier and member
    /// value-record definition at each position. Stored values are ignored, so two records holding
    /// different data can still be definition-equal.
    /// </summary>
    private bool DefinitionEquals(StructRecord? other)
    {
        if (other == null || Count != other.Count || DataSize != other.DataSize)
        {
            return false;
        }

        for (var i = 0; i < Count; i++)
        {
            if (!(members[i].Identifier.Equals(other.members[i].Identifier) &&
                  members[i].ValueRecord.DefinitionEquals(other.members[i].ValueRecord)))
            {
                 return false;
            }
        }

        return true;
    }

    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportValueItem()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportValueItem(bool useDefaultCaptions)
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    [Obsolete("Not Supported, implemented due to interface")]
    public void ImportValueItem(XElement item)
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    [Obsolete("Not Supported, implemented due to interface")]
    public XElement ExportDefinitionItem()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    [Obsolete("Not Supported, implemented due to interface")]
    public IEnumerable<XElement> ExportGlobalObjectsFromRecord()
    {
        throw new NotSupportedException("Not Supported, implemented due to interface");
    }

    public Tea2Parameter? Parameter
    {
        get => parameter;
        set
        {
            // The parameter can be set only once; later assignments, including null, are ignored,
            // and the first non-null value is also pushed to every member value record that exists.
            if (Parameter != null)
            {
                return;
            }
            parameter = value;
            foreach (StructMemberRecord member in members)
            {
                if (member.ValueRecord != null)
                {
                    member.ValueRecord.Parameter = value;
                }
            }
        }
    }

    /// <summary>
    /// Exposes the raw value array of the shared storage that all members read from.
    /// </summary>
    public double[] DataArray => storage.ValueArray;
    
    public void SetValue(double[] values)
    {
        // Replaces the storage contents wholesale through CreateInitialStorage, and this affects
        // every member at once.
        storage.CreateInitialStorage(values);
    }
}
