/*
 * Append-only byte store for record data. Add writes into the current array, opens new arrays of
 * extraSize when it fills, and returns a global offset. Copy maps a global offset and length back
 * onto the arrays in order. Offsets stay valid because arrays are never moved or resized.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Byte storage à entry starting in a list of fixed sized byte arrays where nr of appends can be limited.
/// This implementation uses less resources when converting from a byte[] into a list of byte's
/// </summary>
internal class LargeBinaryDataStorage
{
    /// <summary>
    /// Size of every array allocated after the first one.
    /// </summary>
    private readonly int extraSize;
    private byte[] currentArray;
    private List<byte[]> dataArrays;
    private const int DEFAULT_EXTRA_SIZE = 1024;
    /// <summary>
    /// Bytes written so far, which is also the global offset that the next Add returns.
    /// </summary>
    private uint currentGlobalPosition = 0;
    /// <summary>
    /// Write offset within currentArray.
    /// </summary>
    private uint currentPosition;

    public LargeBinaryDataStorage(int size, int extraSize = DEFAULT_EXTRA_SIZE)
    {
        this.extraSize = extraSize;
        dataArrays = new List<byte[]>();
        currentArray = new byte[size];
        dataArrays.Add(currentArray);
    }
    /// <summary>
    /// Concatenates every array in full, including capacity not yet written.
    /// </summary>
    private byte[] Data => Combine(dataArrays);

    private byte[] Combine(List<byte[]> arrays)
    {
        byte[] toReturn = new byte[arrays.Sum(a => a.Length)];
        int offset = 0;
        foreach (byte[] array in arrays)
        {
            Buffer.BlockCopy(array, 0, toReturn, offset, array.Length);
            offset += array.Length;
        }
        return toReturn;
    }

    /// <summary>
    /// Total capacity, not bytes written, so Copy checks its range against capacity.
    /// </summary>
    private int TotalLength => dataArrays.Sum(a => a.Length);
    /// <summary>
    /// Adds an array of bytes to the set of arrays and returns the start position of the added data.
    /// </summary>
    /// <returns>The start position of the added data.</returns>
    public uint Add(byte[] data, uint start, uint length)
    {
        var toReturn = currentGlobalPosition;
        // When the data overflows the current array, fills the rest of it, opens a fresh extraSize
        // array and recurses with the remainder; data longer than extraSize opens further arrays.
        // Example: with a 10-byte first array holding 8 bytes, adding 5 copies 2, opens a new
        // array, writes 3 there and returns 8.
        if (currentGlobalPosition + length > TotalLength)
        {
            var firstPartOfArray = TotalLength - currentGlobalPosition;
            Buffer.BlockCopy(data, (int)start, currentArray, (int)currentPosition, (int)firstPartOfArray);
            this.currentGlobalPosition = this.currentGlobalPosition + (uint)firstPartOfArray;
            this.currentArray = new byte[extraSize];
            this.currentPosition = 0;
            this.dataArrays.Add(currentArray);
            Add(data, Convert.ToUInt32(start + firstPartOfArray), Convert.ToUInt32(length - firstPartOfArray));
            return toReturn;
        }
        Buffer.BlockCopy(data, (int)start, currentArray, (int)currentPosition, (int)length);
        this.currentGlobalPosition = this.currentGlobalPosition + length;
        this.currentPosition = this.currentPosition + length;
        return toReturn;
    }

    internal uint Add(byte[] data)
    {
        return this.Add(data, 0u, (uint)data.Length);
    }

    public void Copy(byte[] target, int targetIndex, int startIndex, int length)
    {
        if (startIndex >= TotalLength)
        {
            throw new ArgumentOutOfRangeException("startIndex");
        }
        if (length > TotalLength - startIndex)
        {
            throw new ArgumentOutOfRangeException("length");
        }

        var start = 0;
        var forLength = length;
        var startOnArray = startIndex;
        foreach (var dataArray in dataArrays)
        {
            // Skips arrays that lie wholly before startIndex, keeping startOnArray relative to the
            // next array. Example: with arrays of 10 and 1024 bytes, startIndex 15 skips the first
            // array and reads the second from offset 5.
            if (startIndex > dataArray.Length + start)
            {
                start = start + dataArray.Length;
                startOnArray = startIndex - start;
                continue;
            }

            if ((startOnArray + forLength) <= dataArray.Length)
            {
                Buffer.BlockCopy(dataArray,
                            startOnArray,
                            target,
                            targetIndex,
                            forLength);
                return;
            }

            // The range runs past this array, so its tail is copied and reading continues from
            // offset 0 of the next array. Example: with arrays of 10 and 1024 bytes, startIndex 8
            // and length 5 copy 2 bytes here and 3 from the next array.
            if (forLength > dataArray.Length - startOnArray)
            {
                var copiedLength = dataArray.Length - startOnArray;
                Buffer.BlockCopy(dataArray,
                            startOnArray,
                            target,
                            targetIndex,
                            copiedLength);
                forLength -= copiedLength;
                targetIndex += copiedLength;
                start += dataArray.Length;
                startOnArray = 0;
                continue;
            }
        }
        // Reached only if the arrays run out before length bytes have been copied.
        throw new IndexOutOfRangeException("startIndex and/or  length");
    }
}
