/*
 * Read-only Stream over a run of Intel HEX records whose addresses follow each other without gaps.
 * A block starts from one record and grows through TryAdd. CreateDataStream rewinds one shared
 * read cursor (record index, offset within the record, overall position) and returns this same
 * instance, so every caller shares that cursor. Read walks the records in order, copying bytes out
 * of each record's storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Utilities;

internal class IntelHexBlock : Stream, IHexBlock
{
    private List<IIntelHexRecordInternal> data;
    private int currentRecord;
    private int currentPositionInRecord;
    private long position;
    private static readonly BothLogs log =
        new BothLogs(new DoubleLog(typeof(IntelHexBlock)));

    public IntelHexBlock(IHexRecord record)
    {
        Address = record.Address;
        Check.Require(log,
                      record is IIntelHexRecordInternal,
                      nameof(record),
                      "Record has to be of type IIntelHexRecordInternal.");
        DataLength = record.Length;
        data = new List<IIntelHexRecordInternal>();
        data.Add(record as IIntelHexRecordInternal);
    }

    public uint Address { get; private set; }
    public long DataLength { get; private set; }

    public Stream CreateDataStream()
    {
        currentRecord = 0;
        currentPositionInRecord = 0;
        position = 0;
        return this;
    }

    /// <summary>
    /// Blocks grow only by whole records; the string and raw-byte overloads always decline.
    /// </summary>
    public bool TryAdd(string record)
    {
        return false;
    }

    public bool TryAdd(uint address, byte[] dataValues)
    {
        return false;
    }

    public bool TryAdd(IHexRecord record)
    {
        // Accepts only a record that starts right at the block's end. Example: a block at 0x1000
        // with 0x20 bytes takes a record at 0x1020 and grows by that record's length.
        if (record.Address == Address + Length)
        {
            Check.Require(log,
                          record is IIntelHexRecordInternal,
                          nameof(record),
                          "Record has to be of type IIntelHexRecordInternal.");

            data.Add(record as IIntelHexRecordInternal);
            DataLength = DataLength + record.Length;

            return true;
        }
        return false;
    }

    public override void Flush() => throw new IOException("Not Supported!");
    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();

    public override int Read(byte[] buffer, int offset, int count)
    {
        var bytesToRead = count;
        if (currentRecord >= data.Count)
        {
            return 0;
        }
        // When the current record holds at least count unread bytes, the whole request comes from
        // it. Reading exactly the rest leaves the offset at the record's end, and the next call
        // moves on through the else branch after copying zero bytes.
        if (data[currentRecord].Length - currentPositionInRecord >= count)
        {
            data[currentRecord].Copy(buffer, offset, currentPositionInRecord, count);
            currentPositionInRecord += count;
            position += count;
        }
        else
        {
            // Otherwise copies what remains, moves to the next record and recurses for the rest.
            // Example: with records of 4 and 6 bytes, a Read of 8 from the start copies 4, then 4
            // more from the second record, and returns 8. Once the records run out the inner call
            // returns 0, so the total comes back short.
            bytesToRead = (int)(data[currentRecord].Length - currentPositionInRecord);
            if (bytesToRead > 0)
            {
                data[currentRecord].Copy(buffer, offset, currentPositionInRecord, bytesToRead);
                position += bytesToRead;
            }
            currentPositionInRecord = 0;
            currentRecord++;
            bytesToRead = bytesToRead + Read(buffer, offset + bytesToRead, count - bytesToRead);
        }
        return bytesToRead;
    }

    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;
    public override long Length { get => DataLength; }

    /// <summary>
    /// Position only tracks reading; setting it throws because the stream cannot seek.
    /// </summary>
    public override long Position { get => position; set => throw new NotSupportedException(); }

    uint IHexRecord.Length => (uint)DataLength;
}
