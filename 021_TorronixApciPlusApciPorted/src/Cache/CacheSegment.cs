/*
 * Forms one level of an address tree with 256 children, each chosen by one address byte. With 3
 * address bytes the children are 2-byte segments picked by bits 16 to 23. With 2 address bytes the
 * children are CacheDataSegment blocks picked by bits 8 to 15, so two levels cover a 24-bit
 * address. Reads and writes are split so that no piece crosses a child's range. Children are
 * created only on the first write that reaches them.
 */
namespace Torronix.ApciPlus.ApciPorted.Cache;

using System.Collections.Generic;
using System.Linq;

internal class CacheSegment : CacheMemory
{
    /// <summary>
    /// 3 gives 64 KB child ranges made of segments; any other value gives 256-byte data-block
    /// children.
    /// </summary>
    private readonly byte _noOfAddressBytes;
    private readonly CacheMemory[] _memory = new CacheMemory[256];

    public CacheSegment(byte uchNoOfAddressBytes)
    {
        this._noOfAddressBytes = uchNoOfAddressBytes;
    }

    public override void Finialize()
    {
        this.DestroyAllMemory();
    }

    public override void Clear()
    {
        // The counter is a ushort because a byte counter would wrap after 255 and the loop would
        // never end.
        for (ushort i = 0; i < 256; i++)
        {
            if (this._memory[i] != null)
            {
                this._memory[i].Clear();
            }
        }
    }

    public override void AddData(uint ulAddress, List<byte> dataToAdd)
    {
        while (dataToAdd.Count != 0)
        {
            uint addrOfPar = ulAddress & 0xFF;
            uint maxValue = 0x100;
            if (this._noOfAddressBytes == 3)
            {
                addrOfPar = ulAddress & 0xFFFF;
                maxValue *= 0x100;
            }

            ushort length;
            // Cuts the chunk at the child's border. Example with 2 address bytes: address 0x12FE
            // with 5 bytes puts 2 bytes into child 0x12, then 3 bytes from 0x1300 into child 0x13.
            if (addrOfPar + (ulong)dataToAdd.Count > maxValue)
            {
                length = (ushort)(maxValue - addrOfPar);
            }
            else
            {
                length = (ushort)dataToAdd.Count;
            }

            byte addr = GetAddressByte(ulAddress);
            this.CreateMemoryIfNotExists(addr);
            List<byte> addedData = dataToAdd.Take(length).ToList();
            this._memory[addr].AddData(ulAddress, addedData);
            ulAddress += length;
            // The caller's list is consumed and is empty on return.
            dataToAdd.RemoveRange(0, length);
        }
    }

    public override bool GetData(uint address, ushort dataLength, out List<byte> dataToGet)
    {
        bool returnValue = true;
        // A zero length skips the loop and returns true with an empty list.
        dataToGet = [];

        while (dataLength > 0)
        {
            uint addrOfPar = address & 0xFF;
            uint maxValue = 0x100;
            if (this._noOfAddressBytes == 3)
            {
                addrOfPar = address & 0xFFFF;
                maxValue *= 0x100;
            }

            ushort length;
            if (addrOfPar + dataLength > maxValue)
            {
                length = (ushort)(maxValue - addrOfPar);
            }
            else
            {
                length = dataLength;
            }

            byte addr = GetAddressByte(address);
            List<byte> dataFromCache = [];

            if (this._memory[addr] != null)
            {
                // Stops at the first missing or incomplete child. dataToGet then holds only the
                // pieces read before it.
                returnValue = this._memory[addr].GetData(address, length, out dataFromCache);
            }
            else
            {
                returnValue = false;
            }
                
            if (!returnValue)
            {
                break;
            }

            dataToGet.AddRange(dataFromCache);

            address += length;
            dataLength -= length;
        }

        return returnValue;
    }

    private void CreateMemory(byte uchSegment)
    {            
        if (this._noOfAddressBytes == 3)
        {
            this._memory[uchSegment] = new CacheSegment(2);
        }
        else
        {
            this._memory[uchSegment] = new CacheDataSegment();
        }
    }

    private void CreateMemoryIfNotExists(byte uchSegment)
    {
        if (this._memory[uchSegment] == null)
        {
            this.CreateMemory(uchSegment);
        }
    }

    private void DestroyMemory(byte uchSegment)
    {
        // Finialize lets a segment child free its own children before the slot is cleared.
        this._memory[uchSegment]?.Finialize();
        this._memory[uchSegment] = null;
    }

    private void DestroyAllMemory()
    {
        for (ushort i = 0; i < 256; i++)
        {
            this.DestroyMemory((byte)i);
        }
    }

    public byte GetAddressByte(uint ulAddress)
    {
        // The shift is 8 bits for 2 address bytes and 16 for 3.
        return (byte)((ulAddress >> ((this._noOfAddressBytes - 1) * 8)) & 0xFF);
    }
}
