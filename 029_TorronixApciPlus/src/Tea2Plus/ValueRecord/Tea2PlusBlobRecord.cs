/*
 * Represents a fixed-size byte blob inside a value record tree, whose bytes live in a storage
 * object held by the record rather than in the record itself. The size is set once through
 * SetDataSize before the definition is built, and indexer access and whole-array assignment are
 * both checked against it. A record made by CloneWithSameStorage keeps a reference to the record
 * it was copied from, and reaches its bytes through the enclosing array record plus an offset. An
 * ordinary record addresses storage by itself. Values move to and from XML as Base64 text, and the
 * definition is a Blob element carrying the size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;
using RecordType = Torronix.ApciPlus.Architecture.ValueRecord.RecordType;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
  internal class Tea2PlusBlobRecord : Tea2PlusValueRecord, IBlobRecord
  {
    private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusBlobRecord)));

    /// <summary>
    /// Number of bytes in the blob; it stays zero until SetDataSize runs, and while it is zero
    /// every index is rejected.
    /// </summary>
    private int dataSize = 0;

    public Tea2PlusBlobRecord() : base() {}

    public Tea2PlusBlobRecord(Tea2PlusValueRecord parent) : base(parent)
    {
      dataSize = 0;
    }

    public Byte this[int index]
    {
      get 
      {
        // Valid indices run from 0 to dataSize-1; for example, with a size of 4, index 4 throws.
        if(index < 0 || index >= dataSize)
        {
          throw new IndexOutOfRangeException(@"Index out of range for array!");
        }
        // A shared-storage clone first gets the enclosing array record and its byte offset from
        // GetArrayAndOffset, then reads through the record it was cloned from at offset plus
        // index.
        if (clonedRecord!=null)
        {
          Tea2PlusArrayRecord ht = null;
          int ofst = GetArrayAndOffset(ref ht);
          return storage.GetByteInBlobInArray(ht,clonedRecord,ofst+index);
        }
        else return storage.GetByteInBlob(this,index);
      }
      set
      {
        if (index < 0 || index >= dataSize)
        {
          throw new IndexOutOfRangeException(@"Index out of range for array!");
        }

        // Writing one byte into a record with no value first creates empty storage; the flag keeps
        // track of that so the change is reported after the byte is written.
        bool hasStorageBeenInitialized = false;
        if (!HasValue)
        {
          storage.InitializeEmptyStorage();
          hasStorageBeenInitialized = true;
        }

        if (clonedRecord!=null)
        {
          Tea2PlusArrayRecord ht = null;
          int ofst = GetArrayAndOffset(ref ht);
          storage.SetByteInBlobInArray(ht,clonedRecord,ofst+index,value);
        }
        else storage.SetByteInBlob(this,index,value);

        // SetValueChanged is called only when this write created the storage.
        if (hasStorageBeenInitialized)
          SetValueChanged();
      }
    }

    public byte[] Bytes
    {
      get 
      {
        if (clonedRecord!=null)
        {
          Tea2PlusArrayRecord ht = null;
          int ofst = GetArrayAndOffset(ref ht);
          return storage.GetRawValueInArrayLE(ht,clonedRecord,ofst);
        }
        else return storage.GetRawValueLE(this);
      }
      set 
      {
        // The array must match the blob size exactly, so assignment cannot resize a blob; for
        // example, a 3-byte array for a 4-byte blob throws.
        if (value.Length != dataSize)
        {
          throw new ArgumentOutOfRangeException("value","The length of byte array does not match the blob DataSize.");
        }

        if (!HasValue)
        {
          storage.InitializeEmptyStorage();
        }

        if (clonedRecord!=null)
        {
          Tea2PlusArrayRecord ht = null;
          int ofst = GetArrayAndOffset(ref ht);
          storage.SetRawValueInArrayLE(ht,clonedRecord,value,ofst);
        }
        else storage.SetRawValueLE(this,value);
      }
    }

    public override Tea2PlusParameter Parameter
    {
      get { return parameter; }
      set
      {
        // The parameter can be set only once; later assignments are ignored while one is already
        // set.
        if (Parameter == null)
          parameter = value;
      }
    }

    public override RecordType RecordType
    {
      get { return Torronix.ApciPlus.Architecture.ValueRecord.RecordType.Blob; }
    }
    public override bool IsBlob
    {
      get { return true; }
    }

    /// <summary>
    /// Any blob record of the same size matches; the stored bytes play no part.
    /// </summary>
    public override bool DefinitionEquals(IValueRecord other)
    {
      if (!other.IsBlob)
        return false;
      if ((other as IBlobRecord).DataSize != this.DataSize)
        return false;
      return true;
    }

    public override int DataSize { get { return dataSize; } }
    internal void SetDataSize(int size)
    {
      // The size is frozen once IsBuilt is true; a later change throws an exception that is first
      // passed through log.Error.
      if (IsBuilt)
        throw log.Error( new InvalidOperationException("Can't change Blob size after definition is built."));
      dataSize = size;
    }

    public override bool Equals(object obj)
    {
      IValueRecord ivr = obj as IValueRecord;
      return ivr != null && this.Equals(ivr);
    }

    public override bool Equals(IValueRecord other)
    {
      // Two blobs are equal when their sizes match and either both have no value or both hold
      // identical bytes.
      if (!DefinitionEquals(other))
        return false;
      if (HasValue != other.HasValue)
        return false;
      if (!HasValue)
        return true;
      return EqualsWithNull(this.Bytes, (other as IBlobRecord).Bytes);
    }

    public override int GetHashCode()
    {
      // The hash uses only the size, which matches Equals, since equal blobs always share a size.
      return DataSize;
    }

    protected static bool EqualsWithNull(byte[] my, byte[] other)
    {
      // Null on the left equals only null on the right.
      if (my == null)
        return other == null;
      return my.SequenceEqual(other);
    }

    internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
    {
      // Deep copy: a fresh record with the same size and built state, whose storage comes from
      // CloneStorage relative to rootRecord; clonedRecord stays null, so it addresses its own
      // storage.
      Tea2PlusBlobRecord clone = new Tea2PlusBlobRecord()
      {
        built = this.built,
        dataSize = this.dataSize,

        clonedRecord = null
      };

      clone.CloneStorage(this, rootRecord);

      return clone;
    }

    internal override object CloneWithSameStorage()
    {
      // Shared view: it reuses this record's storage and parameter, and points clonedRecord at the
      // first record in the clone chain, so a clone of a clone still reads through that first
      // record.
      Tea2PlusBlobRecord clone = new Tea2PlusBlobRecord()
      {
        storage = this.storage,
        built = this.built,
        dataSize = this.dataSize,

        clonedRecord = clonedRecord == null ? this : clonedRecord,

        parameter = this.parameter,
      };
      return clone;
    }

    internal override int NaturalPackingSize { get { return 1; } } //Blobs are binary, therefore no natural packing.

    public override System.Xml.Linq.XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
    {
      NamespaceAppender ns = new NamespaceAppender(dataDefinitionVersion.Namespace);
      return new System.Xml.Linq.XElement(ns.Get("Blob"), new System.Xml.Linq.XAttribute(DataDef1_2.Attr.dataSize, this.DataSize));
    }

    public override System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord()
    {
      // A blob owns no global objects, so this returns null rather than an empty sequence.
      return null;
    }

    public override void ImportValueItem(System.Xml.Linq.XElement item)
    {
      // Only a Blob value element is accepted; the decoded Base64 goes through the Bytes setter,
      // so its length must equal DataSize.
      if (!item.Name.Equals(Value.Elem.Blob))
        throw new InvalidOperationException("Tried to set Blob from " + item.Name.LocalName);
      this.Bytes = Convert.FromBase64String((string)item);
    }

    public override System.Xml.Linq.XElement ExportValueItem()
    {
      System.Xml.Linq.XElement element = new System.Xml.Linq.XElement(Value.Elem.Blob);
      element.Value = Convert.ToBase64String(this.Bytes);
      return element;
    }

    public override System.Xml.Linq.XElement ExportValueItem(bool useDefaultCaptions)
    {
      return ExportValueItem();
    }
  }
}
