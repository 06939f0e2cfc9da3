/*
 * Intel HEX record whose bytes live in a shared LargeBinaryDataStorage. The record itself keeps
 * only its address, its length and the offset where its bytes start in that storage. Reads
 * translate offsets within the record into offsets within the storage.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Utilities;

internal abstract class IntelHexRecordBase : IIntelHexRecordInternal
{
    private LargeBinaryDataStorage largeBinaryDataStorage;
    private uint startOfDataInBigArray;

    public abstract byte Rectyp { get; }

    public uint Length { get; private set; }

    public bool TryAdd(string record)
    {
        return false;
    }

    /// <summary>
    /// Extends the record only if the new bytes start at its end address. The bytes go to the
    /// storage's next free position, so they stay contiguous with this record only while it is the
    /// last one written to the storage. That holds when only the newest record is ever extended.
    /// </summary>
    public bool TryAdd(uint address, byte[] dataValues)
    {
        var newLength = dataValues.Length;
        if (Address + Length == address)
        {
            Length = Length + (uint)newLength;
            largeBinaryDataStorage.Add(dataValues);
            return true;
        }
        return false;
    }

    public IntelHexRecordBase(uint address, byte[] dataValues, LargeBinaryDataStorage largeBinaryDataStorage)
    {
        Address = address;
        this.largeBinaryDataStorage = largeBinaryDataStorage;
        startOfDataInBigArray = largeBinaryDataStorage.Add(dataValues);
        Length = (uint)dataValues.Length;
    }

    protected static void ThrowValidationErrorIf(bool condition, string errorMsg)
    {
        if (condition)
        {
            throw new FormatException(errorMsg);
        }
    }

    public uint Address { get; }

    public byte[] Data => GetData();

    /// <summary>
    /// Example: address 0x1000 with 16 bytes gives "@ 00001000 16 bytes of data.".
    /// </summary>
    public override string ToString()
    {
        return string.Format("@ {0:X8} {1} bytes of data.", Address, Length);
    }

    /// <summary>
    /// Checks bounds against this record's length, then shifts by the record's start in storage.
    /// Example: a record whose bytes start at storage offset 300 reads sourceIndex 5 from offset
    /// 305.
    /// </summary>
    public void Copy(byte[] target, int targetIndex, int sourceIndex, int length)
    {
        if (sourceIndex >= Length)
        {
            throw new ArgumentOutOfRangeException("sourceIndex");
        }
        if (length > Length - sourceIndex)
        {
            throw new ArgumentOutOfRangeException("length");
        }
        largeBinaryDataStorage.Copy(target, targetIndex, sourceIndex + (int)startOfDataInBigArray, length);

    }

    public byte[] GetData()
    {
        var toReturn = new byte[Length];
        Copy(toReturn, 0, 0, (int)Length);
        return toReturn;
    }
}
