/*
 * Wraps a boolean record under construction; the record's constructor already fixes the data type
 * to boolean, so the builder exposes that type read-only and throws on any assignment, and it
 * offers the record through both the builder interface and the concrete type.
 */
using System;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
  internal class Tea2PlusBoolRecordBuilder : IBoolRecordBuilder
  {
    public Tea2PlusBoolRecordBuilder()
    {
      this.Record = new Tea2PlusBoolRecord();
    }

    public Tea2PlusBoolRecordBuilder(Tea2PlusValueRecord parent)
    {
      this.Record = new Tea2PlusBoolRecord(parent);
    }

    public PrimitiveDataType DataType
    {
      get
      {
        return Record.PrimitiveDataType;
      }
      set
      {
        throw new InvalidOperationException("Can't set PrimitiveDataType for BoolRecords.");
      }
    }

    IValueRecord IValueRecordBuilder.Record { get { return Record; } }
    public Tea2PlusBoolRecord Record
    {
      get;
      private set;
    }
  }
}
