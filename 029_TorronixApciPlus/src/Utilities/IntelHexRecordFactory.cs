/*
 * Parses Intel HEX text from a stream into data records. GetRecords calls ReadLine once per line
 * until the stream ends; each line is hex-decoded, checked against its checksum and dispatched by
 * record type. Extended address records set a base address that is added to later data addresses.
 * Data lines that continue the previous record's address range are merged into it, and all data
 * bytes go into one LargeBinaryDataStorage shared by the records. Malformed input throws, mostly
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Utilities;

internal class IntelHexRecordFactory
{
    private readonly Stream stream;
    private LinkedList<IHexRecord> records = new LinkedList<IHexRecord>();
    /// <summary>
    /// Upper address bits from the latest extended segment or linear address record; zero until
    /// such a record appears.
    /// </summary>
    private uint baseAddress = 0;
    private bool gotEofRecord = false;
    private const byte LineFeed = 0x0A;
    private const byte CarrigeReturn = 0x0D;
    private const byte Colon = 0x3A;
    private int lineNr = 0;
    private LargeBinaryDataStorage largeBinaryDataStorage;

    private const int compressionHeaderSize = 1024;

    /// <summary>
    /// Sizes the byte storage up front. A seekable stream is rewound and gets half its length,
    /// since hex text spends two characters per data byte; for example, a 1000-byte file starts
    /// with 500 bytes. Otherwise the caller's uncompressedSize plus 1024 is used, and a size of
    /// zero or less throws.
    /// </summary>
    public IntelHexRecordFactory(Stream stream, long uncompressedSize)
    {
        this.stream = stream;
        if (stream.CanSeek)
        {
            stream.Position = 0;
            largeBinaryDataStorage = new LargeBinaryDataStorage((int)stream.Length / 2, compressionHeaderSize);
        }
        else
        {
            if (uncompressedSize > 0)
            {
                largeBinaryDataStorage = new LargeBinaryDataStorage((int)uncompressedSize + compressionHeaderSize, compressionHeaderSize);
            }
            else
            {
                throw new DataStreamUnknownLengthException("Provided Stream does not support Length and original size in software xml is invalid.");
            }
        }
    }

    public LinkedList<IHexRecord> GetRecords()
    {
        lineNr = 0;
        while (ReadLine()) ;
        return records;
    }

    private bool ReadLine()
    {
        int chr = stream.ReadByte();
        if (chr == -1)
        {
            return false;
        }
        // Rejects any line after an EOF record. An EOF record followed only by a line end and then
        // the end of the stream is accepted.
        if (gotEofRecord)
        {
            throw new FormatException("Found lines after EOF Record.");
        }
        CheckStartOfLine(chr);

        lineNr++;
        // Eight hex characters give four bytes: count, address high, address low, type. Example:
        // ":10010000" means 16 data bytes at 0x0100 of type 0.
        var values = GetTranslatedAsciiNumbers(8);
        var nrOfDataBytes = values[0];
        var rectyp = values[3];
        var address = (uint)((values[1] << 8) + values[2]);
        var dataValues = GetTranslatedAsciiNumbers(nrOfDataBytes * 2);
        var chkSum = GetTranslatedAsciiNumbers(2);
        ValidateChecksum(values, dataValues, chkSum);

        switch (rectyp)
        {
            case (byte)IntelHexRecordType.DataRecord:
                // Example: after a linear address record of 0x0800, a data line at 0x0100 lands at
                // 0x08000100.
                CreateRecord(address + baseAddress, dataValues, records.Last?.Value);
                break;
            case (byte)IntelHexRecordType.EoF:
                gotEofRecord = true;
                break;
            case (byte)IntelHexRecordType.ExtendedSegmentAddress:
                AdjustSegmentAddress(dataValues);
                break;
            case (byte)IntelHexRecordType.ExtendedLinearAddres:
                AdjustLinearAddress(dataValues);
                break;
            case (byte)IntelHexRecordType.StartSegmentAddress:
            case (byte)IntelHexRecordType.StartLinearAddress:
                // Start address records and unknown types stop parsing with an exception.
                throw new NotSupportedException($"{(IntelHexRecordType)rectyp} is not a supported Intel HEX record type.");
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Returns false at the end of the stream, so the last line may lack a line terminator.
        return ConsumeEndline();
    }

    /// <summary>
    /// Accepts LF or CR LF after a line. A CR followed by any character other than LF throws; a
    /// stream that ends right after the CR counts as the end of input.
    /// </summary>
    private bool ConsumeEndline()
    {
        int chr = stream.ReadByte();
        if (chr == -1)
        {
            return false;
        }
        if (chr == CarrigeReturn)
        {
            chr = stream.ReadByte();
            if (chr == -1)
            {
                return false;
            }
        }
        if (chr == LineFeed)
        {
            return true;
        }
        throw new FormatException(string.Format("Unexpected end of line char: {0}", chr));
    }

    /// <summary>
    /// Example: lines of 16 bytes at 0x0100 and 0x0110 become one 32-byte record, while a gap
    /// between lines starts a new record.
    /// </summary>
    private void CreateRecord(uint address, byte[] dataValues, IHexRecord lastRecord)
    {
        if (lastRecord != null)
        {
            if (lastRecord.TryAdd(address, dataValues))
            {
                return;
            }
        }
        var record = new IntelHexDataRecord(address, dataValues, largeBinaryDataStorage);
        records.AddLast(record);
    }

    private void AdjustSegmentAddress(byte[] addressBytes)
    {
        uint toAdd = (uint)(addressBytes[0] << 8) + addressBytes[1];
        // The segment base is the value times 16; for example, 0x1200 gives 0x12000.
        baseAddress = toAdd << 4;
    }

    private void AdjustLinearAddress(byte[] addressBytes)
    {
        uint toAdd = (uint)(addressBytes[0] << 8) + addressBytes[1];
        // The linear base is the value times 65536; for example, 0x0800 gives 0x08000000.
        baseAddress = toAdd << 16;
    }

    /// <summary>
    /// The sum of the header, data and checksum bytes must wrap to zero in byte arithmetic.
    /// Example: ":0100000001FE" sums 01+01 = 02, and 02 + FE = 0x100, which wraps to 0.
    /// </summary>
    private void ValidateChecksum(byte[] values, byte[] dataValues, byte[] chkSum)
    {
        byte sum = 0;
        foreach (var value in values)
        {
            sum += value;
        }
        foreach (var value in dataValues)
        {
            sum += value;
        }

        if (((byte)(sum + chkSum[0])) != 0)
        {
            throw new FormatException("Incorrect checksum.");
        }
    }

    /// <summary>
    /// Reads the given number of hex characters and returns half as many bytes. A count of zero, as
    /// for an empty data field, reads nothing.
    /// </summary>
    private byte[] GetTranslatedAsciiNumbers(int bytesFromStream)
    {
        byte[] asciiAsBinary = new byte[bytesFromStream];
        if (bytesFromStream == 0)
        {
            return asciiAsBinary;
        }
        ReadBytes(asciiAsBinary, bytesFromStream);

        return HexToBytes(asciiAsBinary);
    }

    private void ReadBytes(byte[] buffer, int count)
    {
        // With throwOnEndOfStream false, a stream that ends early gives a short count. That is
        // reported as a FormatException with the line number and the characters read.
        var read = stream.ReadAtLeast(buffer.AsSpan(0, count), count, false);
        if (count != read)
        {
            var err = string.Format("Line nr {0} to short. Nr of read bytes: {1}, Expected nr of read bytes: {2}, Read bytes: {3}",
                                    lineNr,
                                    read,
                                    count,
                                    Encoding.ASCII.GetString(buffer));

            throw new FormatException(err);
        }
    }

    private byte[] HexToBytes(byte[] asciiAsBinary)
    {
        byte[] returnvalue = new byte[asciiAsBinary.Length / 2];
        for (int i = 0; i < asciiAsBinary.Length; i = i + 2)
        {
            returnvalue[i / 2] = HexToByte(asciiAsBinary[i], asciiAsBinary[i + 1]);
        }
        return returnvalue;
    }

    private byte HexToByte(byte ms, byte ls)
    {
        return (byte)((ParseNibble(ms) << 4) + ParseNibble(ls));
    }

    /// <summary>
    /// Accepts upper- and lower-case digits; any other byte throws ArgumentException rather than
    /// FormatException.
    /// </summary>
    private int ParseNibble(byte ascii)
    {
        switch (ascii)
        {
            case (byte)'0':
            case (byte)'1':
            case (byte)'2':
            case (byte)'3':
            case (byte)'4':
            case (byte)'5':
            case (byte)'6':
            case (byte)'7':
            case (byte)'8':
            case (byte)'9':
                return ascii - (byte)'0';
            case (byte)'A':
            case (byte)'B':
            case (byte)'C':
            case (byte)'D':
            case (byte)'E':
            case (byte)'F':
                return ascii - (byte)'A' + 10;
            case (byte)'a':
            case (byte)'b':
            case (byte)'c':
            case (byte)'d':
            case (byte)'e':
            case (byte)'f':
                return ascii - (byte)'a' + 10;
            default:
                throw new ArgumentException("Invalid hex digit: " + ascii);
        }
    }

    private static void CheckStartOfLine(int first)
    {
        if (first != Colon)
        {
            throw new FormatException("Line shall start with the character ':'.");
        }
    }
}
