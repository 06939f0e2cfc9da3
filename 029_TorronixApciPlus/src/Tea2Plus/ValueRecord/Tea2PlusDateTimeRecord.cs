/*
 * Represents a date-time primitive in the value record tree, with a fixed size of six bytes and a
 * packing size of one. Only identity, size, equality and cloning work; validation, the Parameter
 * property and every XML import and export throw NotSupportedException. Equals(object) hands off
 * to the inherited Equals(IValueRecord), and definitions match only other Tea2PlusDateTimeRecord
 * instances. Clone copies the data type, MaxBytes and built state and gets its storage from
 * CloneStorage, while CloneWithSameStorage shares storage and links to the first record in the
 * clone chain.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
  internal sealed class Tea2PlusDateTimeRecord : Tea2PlusPrimitiveRecord, IDateTimeRecord
  {
    internal Tea2PlusDateTimeRecord() : base() {}
    internal Tea2PlusDateTimeRecord(Tea2PlusValueRecord parent) : base(parent) {}

    public override PrimitiveRecordType PrimitiveRecordType
    {
      get 
      {
        return PrimitiveRecordType.DateTime;
      }
    }
    public override bool IsDateTime
    {
      get
      {
        return true;
      }
    }

    #region NotSupported
    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
    {
      throw new NotSupportedException("Not supported yet");
    }

    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override bool IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult)
    {
      throw new NotSupportedException("Not supported yet");
    }

    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override Tea2PlusParameter Parameter
    {
      get
      {
        throw new NotSupportedException("Not supported yet");
      }
      set { throw new NotSupportedException("Not supported yet"); }
    }

    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override void ImportValueItem(XElement item)
    {
      throw new NotSupportedException("Not supported yet");
    }
    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override XElement ExportValueItem()
    {
      throw new NotSupportedException("Not supported yet");
    }
    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override XElement ExportValueItem(bool useDefaultCaptions)
    {
      throw new NotSupportedException("Not supported yet");
    }
    #endregion NotSupported

    public override bool DefinitionEquals(IValueRecord other)
    {
      // This is a type check only, so a record of another class that reports IsDateTime does not
      // match.
      return other is Tea2PlusDateTimeRecord;
    }

    public override int DataSize
    {
      // The size is fixed at six bytes for every date-time record.
      get { return 6; }
    }

    internal override int NaturalPackingSize
    {
      // Like blobs, date-time values use a packing size of 1.
      get { return 1; }
    }

    /// <summary>
    /// Both clone methods carry this value over.
    /// </summary>
    public int MaxBytes { get; set; }

    public override bool Equals(object obj)
    {
      IValueRecord ivr = obj as IValueRecord;
      return ivr != null && this.Equals(ivr);
    }
    public override int GetHashCode()
    {
      // The hash is always 6, so every date-time record gets the same hash.
      return DataSize;
    }

    internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
    {
      // The new record has clonedRecord set to null and gets its storage from CloneStorage
      // relative to rootRecord.
      Tea2PlusDateTimeRecord clone = new Tea2PlusDateTimeRecord()
      {
        built = this.built,
        PrimitiveDataType = this.PrimitiveDataType,
        MaxBytes = this.MaxBytes,

        clonedRecord = null
      };

      clone.CloneStorage(this, rootRecord);

      return clone;
    }

    internal override object CloneWithSameStorage()
    {
      // The view shares storage and parameter and points at the first record in the clone chain,
      // so nested clones resolve to that same record.
      Tea2PlusDateTimeRecord clone = new Tea2PlusDateTimeRecord()
      {
        storage = this.storage,
        built = this.built,
        PrimitiveDataType = this.PrimitiveDataType,
        MaxBytes = this.MaxBytes,

        clonedRecord = clonedRecord == null ? this : clonedRecord,

        parameter = this.parameter,
      };
      return clone;
    }

    #region XmlIO
    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
    {
      throw new NotSupportedException("Not supported yet");
    }
    /// <summary>This method is not yet implemented.</summary>
    [Obsolete("Not supported yet")]
    public override IEnumerable<XElement> ExportGlobalObjectsFromRecord()
    {
      throw new NotSupportedException("Not supported yet");
    }
    #endregion
    /// <summary>
    /// Static logger shared by all instances.
    /// </summary>
    private static DoubleLog log = new DoubleLog(typeof(Tea2PlusStringRecord));
  }
}
