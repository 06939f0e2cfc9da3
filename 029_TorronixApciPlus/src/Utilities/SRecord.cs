/*
 * Parses Motorola S-record text into record objects whose data bytes live in one shared
 * LargeBinaryDataStorage. The SRecord constructor sizes that storage from the stream and reads it
 * line by line through SRecordRecordFactory. Each line is handed the last stored record, so a
 * continuing line can be appended to it instead of stored separately, and header text is collected
 * into Header. SRecordBase decodes a line's hex after the two type characters and checks its
 * checksum, and each record class checks its type character before reading its fields. Data
 * records keep only an offset and length into the shared storage, which GetData and Copy read
 * from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Torronix.ApciPlus.Utilities
{
    class SRecord : IHexData
    {
        public LargeBinaryDataStorage BinaryData { get; set; }

        public string Header { get; private set; }

        public LinkedList<IHexRecord> Records { get; } = new();

        /// <summary>
        /// Passed to LargeBinaryDataStorage as its second argument, and added to the size when only
        /// streamLength is known.
        /// </summary>
        const int compressionHeaderSize = 1024;


        /// <summary>
        /// streamLength is used only when the stream cannot seek. A seekable stream is rewound to
        /// its start and sized from its own length.
        /// </summary>
        public SRecord(Stream stream, long streamLength)
        {
            var headerSb = new StringWriter();

            if (stream.CanSeek)
            {
                stream.Position = 0;
                // Each data byte takes two hex characters in the text, so half the text length
                // covers all data: a 2,000-character file gets room for 1,000 bytes.
                int totalDataLength = (int)stream.Length / 2;
                BinaryData = new LargeBinaryDataStorage(totalDataLength, compressionHeaderSize);
            }
            else if (streamLength > 0)
            {
                // Without a seekable stream, the caller's size is used, plus
                // compressionHeaderSize.
                BinaryData = new LargeBinaryDataStorage((int)streamLength + compressionHeaderSize, compressionHeaderSize);
            }
            else
            {
                throw new Error.DataStreamUnknownLengthException("Provided Stream does not support Length and original size in software xml is invalid.");
            }

            using (StreamReader srecord = new StreamReader(stream))
            {
                string dataRecord;
                IHexRecord record = null;
                // Each line goes to the factory together with the last stored record, or null when
                // none is stored yet.
                while ((dataRecord = srecord.ReadLine()) != null)
                {
                    record = SRecordRecordFactory.CreateInstance(dataRecord, BinaryData, Records.Last?.Value);

                    // Only records that implement ISDataRecord are stored in Records.
                    if (record is ISDataRecord)
                    {
                        // If Record is an extended record it may already been added.
                        if (record != Records.Last?.Value)
                        {
                            Records.AddLast(record);
                        }
                    }

                    // No text is allowed after the termination record

                    if (record is ISEofRecord && srecord.ReadLine() != null)
                    {
                        // One more line is read after the termination record, so any trailing
                        // line, even an empty one, is refused. The termination record must be the
                        // last line.
                        throw new FormatException("Found text beyond termination record.");
                    }

                    if (record is ISHeaderRecord header)
                    {
                        // Text from several S0 records is joined, each followed by a line break.
                        headerSb.WriteLine(header.Header);
                    }
                }
            }

            Header = headerSb.ToString();
        }
    }

    // base class for reusable code
    class SRecordBase
    {
        protected byte[] bytes;

        public SRecordBase(string record)
        {
            // The two type characters are skipped, so bytes starts at the byte count and ends with
            // the checksum.
            bytes = IntelHexUtil.HexStringToByteArray(record.ToUpper().Substring(2));
            ValidateChecksum(bytes);
        }

        public SRecordBase()
        {
        }

        /// <summary>
        /// The checksum byte is the ones' complement of the low byte of the sum of the other bytes,
        /// so adding all of them gives 0xFF in the low byte. For S9030000FC: 0x03 + 0x00 + 0x00 +
        /// 0xFC = 0xFF.
        /// </summary>
        protected void ValidateChecksum(byte[] bytes)
        {
            if ((bytes.Sum(x => x) & 0xFF) != 0xFF)
                throw new ArgumentException("Checksum is incorrect!");
        }
    }

    class SHeaderRecord : SRecordBase, ISHeaderRecord
    {
        public SHeaderRecord(string record) : base(record)
        {
            if (record.ToUpper().Substring(0, 2) != "S0")
                throw new ArgumentException("This is not a header record.");

            // bytes[0] counts the two address bytes, the text and the checksum byte. The text
            // starts at index 3, after the count and the address, and is bytes[0] - 3 long, so a
            // count of 0x06 gives three characters.
            Header = System.Text.Encoding.Latin1.GetString(bytes, 3, bytes[0] - 3);
        }

        public uint Address => 0;

        public uint Length => 0;

        public Stream CreateDataStream() { return null; }

        public bool TryAdd(string record) => false;

        public bool TryAdd(uint address, Byte[] dataValues) => false;

        public string Header { get; private set; }
    }

    class SDataRecord : SRecordBase, ISDataRecord
    {
        /// <summary>
        /// Position in the shared storage where this record's first data byte was placed.
        /// </summary>
        uint startOfDataInBigArray;

        public uint Length { get; private set; }

        LargeBinaryDataStorage largeBinaryDataStorage;

        public SDataRecord(string record, LargeBinaryDataStorage largeBinaryDataStorage)
        {
            this.largeBinaryDataStorage = largeBinaryDataStorage;

            var hex = record.ToUpper();

            if (hex[0] != 'S')
                throw new ArgumentException("This is not a S record.");

            var byteCountSize = 1u;
            uint addressSize;

            // S1, S2 and S3 carry 2-, 3- and 4-byte addresses.
            switch (hex[1])
            {
                case '1': addressSize = 2; RecordType = 1; break;
                case '2': addressSize = 3; RecordType = 2; break;
                case '3': addressSize = 4; RecordType = 3; break;
                default: throw new ArgumentException("This is not a S data record.");
            }

            // The count byte covers address, data and checksum, so subtracting one byte and the
            // address size leaves the data length. An S1 line with count 0x13 holds 0x13 - 1 - 2 =
            // 16 data bytes.
            Length = IntelHexUtil.ToUInt(hex.Substring(2, 2)) - byteCountSize - addressSize;
            Address = IntelHexUtil.ToUInt(hex.Substring(4, (int)addressSize * 2));

            // In the decoded bytes, which start at the count byte, data begins after the count and
            // the address: index 3 for S1, 4 for S2, 5 for S3.
            var startOfData = (addressSize + 2) - 1;

            var bytes = IntelHexUtil.HexStringToByteArray(hex.Substring(2));
            ValidateChecksum(bytes);

            // Only the storage offset is kept, and GetData and Copy read the bytes back from
            // there.
            startOfDataInBigArray = this.largeBinaryDataStorage.Add(bytes, (uint)startOfData, Length);
        }

        public uint Address { get; private set; }

        public bool TryAdd(uint address, byte[] dataValues) => false;

        /// <summary>
        /// Appends a following line when its address starts exactly where this record ends, so a
        /// run of consecutive lines becomes one record. A record at 0x1000 holding 16 bytes takes a
        /// line at 0x1010 and refuses one at 0x1020.
        /// </summary>
        public bool TryAdd(string record)
        {
            var hex = record.ToUpper();

            if (hex[0] != 'S')
                throw new ArgumentException("This is not a S record.");

            uint addressSize;
            switch (hex[1])
            {
                case '1': addressSize = 2; RecordType = 1; break;
                case '2': addressSize = 3; RecordType = 2; break;
                case '3': addressSize = 4; RecordType = 3; break;
                default: throw new ArgumentException("This is not a S data record.");
            }

            var length = IntelHexUtil.ToUInt(record.Substring(2, 2)) - 1 - addressSize;
            var address = IntelHexUtil.ToUInt(record.Substring(4, (int)addressSize * 2));

            if (Address + Length == address)
            {
                Length += length;

                var startOfData = (addressSize + 2) - 1;

                var bytes = IntelHexUtil.HexStringToByteArray(record.ToUpper().Substring(2));
                ValidateChecksum(bytes);

                // The new bytes are added without keeping their offset, so Copy reads the merged
                // data as one run from startOfDataInBigArray.
                largeBinaryDataStorage.Add(bytes, (uint)startOfData, length);

                return true;
            }

            return false;
        }

        public byte[] GetData()
        {
            byte[] ret = new byte[Length];
            Copy(ret, targetIndex: 0, sourceIndex: 0, length: (int)Length);
            return ret;
        }

        /// <summary>
        /// sourceIndex must be below Length and the copy must not run past the end: with 16 bytes,
        /// a copy from index 10 may take at most 6.
        /// </summary>
        public void Copy(byte[] target, int targetIndex, int sourceIndex, int length)
        {
            if (sourceIndex >= Length)
                throw new ArgumentOutOfRangeException(nameof(sourceIndex));

            if (length > Length - (uint)sourceIndex)
                throw new ArgumentOutOfRangeException(nameof(length));

            largeBinaryDataStorage.Copy(target, targetIndex, (int)(startOfDataInBigArray + (uint)sourceIndex), length);
        }

        public byte RecordType { get; private set; }
    }

    class SEofRecord : SRecordBase, ISEofRecord
    {
        public SEofRecord(string record) : base(record)
        {
            var hex = record.ToUpper();

            if (hex[0] != 'S')
                throw new ArgumentException("This is not a S record.");

            // S7, S8 and S9 are accepted as termination records. The checksum was already checked
            // by the base constructor.
            if (hex[1] < '7' || hex[1] > '9')
                throw new ArgumentException("This is not an EOF record.");
        }

        public uint Address => 0;

        public uint Length => 0;

        public Stream CreateDataStream() { return null; }

        public bool TryAdd(string record) => false;

        public bool TryAdd(uint address, byte[] dataValues) => false;


    }

    class SCountRecord : SRecordBase, ISCountRecord
    {
        public SCountRecord(string record) : base(record)
        {
            var hex = record.ToUpper().AsSpan();

            if (hex[0] != 'S')
                throw new ArgumentException("This is not a S record.");

            uint value;
            switch (hex[1])
            {
                case '5':
                    // An S5 count holds 16 bits: the byte count must be 03, followed by eight
                    // characters after the type (two for the count byte, four for the value and
                    // two for the checksum).
                    if (!(hex[2..4].SequenceEqual("03".AsSpan()) && hex[2..].Length == 8))
                        throw new ArgumentException("Invalid byte count.");
                    value = IntelHexUtil.ToUInt(hex[4..8].ToString());
                    break;
                case '6':
                    // An S6 count holds 24 bits: the byte count must be 04, followed by ten
                    // characters, six of them for the value.
                    if (!(hex[2..4].SequenceEqual("04".AsSpan()) && hex[2..].Length == 10))
                        throw new ArgumentException("Invalid byte count.");
                    value = IntelHexUtil.ToUInt(hex[4..10].ToString());
                    break;
                default:
                    throw new ArgumentException("This is not a count record.");
            }
            Count = Convert.ToInt32(value);
        }

        public uint Address => 0;

        public uint Length => 0;

        public Stream CreateDataStream() { return null; }

        public bool TryAdd(string record) => false;

        public bool TryAdd(uint address, byte[] dataValues) => false;

        public int Count { get; private set; }
    }
}
