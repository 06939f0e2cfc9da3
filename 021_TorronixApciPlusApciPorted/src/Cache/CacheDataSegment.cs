/*
 * Caches one 256-byte block of device memory, indexed by the low byte of each address. A 32-byte
 * map holds one bit per byte and marks which bytes are filled. AddData copies bytes into the block
 * and sets their bits. GetData returns a slice only when every requested bit is set, so a partly
 * filled range counts as a miss. Clear resets only the map: old bytes stay in the array but are no
 * longer returned.
 */
namespace Torronix.ApciPlus.ApciPorted.Cache;

using System.Collections.Generic;
using System;
using System.Linq;

internal sealed class CacheDataSegment : CacheMemory
{
    private readonly byte[] _data = new byte[256];
    private readonly byte[] _isCached = new byte[32];

    public override void Finialize()
    {
    }

    public override void Clear()
    {
        Array.Clear(this._isCached, 0, 32);
    }

    public override void AddData(uint address, List<byte> dataToAdd)
    {
        byte addressAsByte = (byte)(address & 0xFF);
        // The address plus the count must stay within 256. CacheSegment keeps this by splitting
        // writes at block borders.
        Array.Copy(dataToAdd.ToArray(), 0, this._data, addressAsByte, dataToAdd.Count);
        SetBits(this._isCached, addressAsByte, dataToAdd.Count);
    }

    public override bool GetData(uint address, ushort dataLength, out List<byte> dataToGet)
    {
        byte addressAsByte = (byte)(address & 0xFF);

        if (CheckBits(this._isCached, addressAsByte, dataLength))
        {
            dataToGet = this._data.Skip(addressAsByte)
                                  .Take(dataLength)
                                  .ToList();

            return true;
        }

        // A miss yields null, not an empty list.
        dataToGet = null;            
        return false;
    }

    private static bool CheckBits(byte[] bitString, byte addressByte, int noOfBits)
    {
        byte idx = (byte)(addressByte / 8);
        byte rem = (byte)(addressByte % 8);
        // chk is the number of requested bits that fit in the first map byte from bit rem on.
        // Example: address 13 with 5 bytes gives idx 1, rem 5, chk 3 and mask 0b11100000, which
        // covers addresses 13 to 15. The final step then checks mask 0b11 in byte 2, which covers
        // 16 and 17.
        byte chk = (byte)(noOfBits < (8 - rem) ? noOfBits : 8 - rem);
        byte msk = (byte)(255 >>> (8 - chk));
        msk <<= rem;

        if ((bitString[idx] & msk) != msk)
        {
            return false;
        }

        noOfBits -= chk;
        idx++;            

        // Every map byte lying fully inside the range must be 255.
        while (noOfBits >= 8)
        {
            if (bitString[idx] != 255)
            {
                return false;
            }

            noOfBits -= 8;
            idx++;
        }

        if (noOfBits > 0)
        {
            msk = (byte)(255 >>> (8 - noOfBits));
            if ((bitString[idx] & msk) != msk)
            {
                return false;
            }
        }
            
        return true;
    }

    private static void SetBits(byte[] puchBitString, byte uchAddressByte, int uchNoOfBits)
    {
        byte idx = (byte)(uchAddressByte / 8);
        byte rem = (byte)(uchAddressByte % 8);
        // Same split as CheckBits: a partial first byte, then whole bytes set to 0xFF, then the
        // low bits of the last byte.
        byte chk = (byte)(uchNoOfBits < (8 - rem) ? uchNoOfBits : 8 - rem);
        byte msk = (byte)(255 >>> (8 - chk));
        msk <<= rem;
        puchBitString[idx] |= msk;

        uchNoOfBits -= chk;
        idx++;            

        while (uchNoOfBits >= 8)
        {
            puchBitString[idx] = 0xFF;
            uchNoOfBits -= 8;
            idx++;
        }

        if (uchNoOfBits > 0)
        {
            msk = (byte)(255 >> (8 - uchNoOfBits));
            puchBitString[idx] |= msk;
        }
    }
}
