/*
 * Wraps a blob record under construction, lets callers set its byte size, and exposes the record
 * through both the builder interface and the concrete type; setting Size after the record is built
 * throws from SetDataSize.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
  internal sealed class Tea2PlusBlobRecordBuilder : IBlobRecordBuilder
  {
    private readonly Tea2PlusBlobRecord record;

    public Tea2PlusBlobRecordBuilder()
    {
      record = new Tea2PlusBlobRecord();
    }

    public Tea2PlusBlobRecordBuilder(Tea2PlusValueRecord parent)
    {
      record = new Tea2PlusBlobRecord(parent);
    }

    public int Size
    {
      get { return record.DataSize; }
      set { record.SetDataSize(value); }
    }

    IValueRecord IValueRecordBuilder.Record { get { return record; } }
    public Tea2PlusValueRecord Record
    {
      get { return record; }
    }
  }
}
