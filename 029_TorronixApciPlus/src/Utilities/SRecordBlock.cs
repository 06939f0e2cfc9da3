/*
 * Groups consecutive S-record data records into one contiguous block and exposes their bytes as a
 * forward-only, read-only Stream. The block starts from one ISDataRecord and grows only through
 * TryAdd(IHexRecord), when the next record begins exactly at Address plus the bytes held so far.
 * CreateDataStream rewinds the read cursor and returns the block itself, so all streams handed out
 * share one cursor, and a new call resets any read in progress. Read walks the records in order
 * and splits a request across record boundaries.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace Torronix.ApciPlus.Utilities
{
    internal class SRecordBlock : Stream, IHexBlock
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SRecordBlock)));

        /// <summary>
        /// Records kept in address order with no gaps. length is their summed byte count and sets
        /// Stream.Length.
        /// </summary>
        private List<ISDataRecord> data;
        private uint length;

        public SRecordBlock(IHexRecord record)
        {
            var dataRecord = record as ISDataRecord;
            Check.Require(log, dataRecord != null, "record", "Record has to be of type ISDataRecord.");

            Address = dataRecord.Address;
            data = new List<ISDataRecord>();
            length = dataRecord.Length;
            data.Add(dataRecord);
        }

        public uint Address { get; private set; }

        public Stream CreateDataStream()
        {
            currentRecord = 0;
            currentPositionInRecord = 0;
            position = 0;

            return this;
        }

        /// <summary>
        /// Adding a text line or raw bytes is always refused. Only whole data records can join the
        /// block.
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
            var actualRecord = record as ISDataRecord;
            // Adjacency check: a block at 0x1000 holding 0x20 bytes accepts only a record at
            // 0x1020. A gapped or overlapping record, or one that is not ISDataRecord, is refused.
            if (   actualRecord != null
                && actualRecord.Address == (Address + length))
            {
                data.Add(actualRecord);
                length += actualRecord.Length;
                return true;
            }

            return false;
        }

        #region Stream implementation

        private int currentRecord;
        private int currentPositionInRecord;
        private long position;

        public override void Flush()
        {
            throw new IOException("Not Supported!");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies from the current record when it holds at least count bytes. Otherwise it copies
        /// what remains, moves to the next record and recurses for the rest. For example, a request
        /// for 10 bytes with 4 left gives 4 here plus up to 6 from the next record. Past the last
        /// record the result is 0, so a read near the end may return less than count.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int readBytes = count;
            if (currentRecord >= data.Count)
                return 0;

            if ((data[currentRecord].Length - currentPositionInRecord) >= count)
            {
                data[currentRecord].Copy(buffer, offset, currentPositionInRecord, count);
                currentPositionInRecord += count;
                position += count;
            }
            else
            {
                readBytes = (int)(data[currentRecord].Length - currentPositionInRecord);
                if (readBytes > 0)
                {
                    data[currentRecord].Copy(buffer, offset, currentPositionInRecord, readBytes);
                    position += readBytes;
                }
                currentPositionInRecord = 0;
                currentRecord++;
                readBytes += Read(buffer, offset + readBytes, count - readBytes);
            }

            return readBytes;

        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return length; }
        }

        /// <summary>
        /// Explicit implementation so that IHexRecord.Length stays uint while Stream.Length is
        /// long. Both report the same byte count.
        /// </summary>
        uint IHexRecord.Length
        {
            get { return length; }
        }

        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

    }
}
