/*
 * Holds one module's cached memory in three trees, each made on the first write to it. EEPROM is
 * used for area numbers below 254 with 16-bit addresses; FLASH for area 254 and RAM for any other
 * area, both with 24-bit addresses. AddData files a parameter's bytes in the matching tree.
 * GetDataAndOrLength either returns the cached bytes or, on a miss, the number of bytes worth
 * reading from the device. That read length comes from the frame size and, for EEPROM, the
 * position of the checksum. The mode is only stored and reported here.
 */
namespace Torronix.ApciPlus.ApciPorted.Cache;

using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciPorted.ApciPortedHandlers;
using System;
using System.Linq;

internal class MIDCache
{
    /// <summary>
    /// The number of bytes in each frame that cannot carry data; the frame size minus this gives
    /// the payload per frame.
    /// </summary>
    private const byte FRAME_OVERHEAD = 6;
    public const int APCI_CACHEMODE_OFF = 0;
    public const int APCI_CACHEMODE_ON = 1;
    public const int APCI_CACHEMETHOD_SIMPLE = 0;
    public const int APCI_CACHEFRAMESIZE_STANDARD = 21;
    /// <summary>
    /// Holds APCI_CACHEMODE_OFF or APCI_CACHEMODE_ON as set by SetMode; IsCacheOn treats any other
    /// value as off.
    /// </summary>
    private byte m_uchMode;
    private CacheProperties m_properties;
    private CacheSegment m_pEEPROM;
    private CacheSegment m_pFLASH;
    private CacheSegment m_pRAM;

    public MIDCache()
    {
        this.m_uchMode = APCI_CACHEMODE_OFF;
        this.m_pEEPROM = null;
        this.m_pFLASH = null;
        this.m_pRAM = null;
        this.m_properties.uchMethod = 0;
        this.m_properties.uchFrameSize = APCI_CACHEFRAMESIZE_STANDARD;
    }

    public void Finialize()
    {
        // Frees the trees' children but keeps the tree references themselves.
        this.m_pEEPROM?.Finialize();
        this.m_pFLASH?.Finialize();
        this.m_pRAM?.Finialize();
    }   

    public bool IsCacheOn()
    {
        return (this.m_uchMode == APCI_CACHEMODE_ON);
    }

    public void SetProperties(CacheProperties pCachePropertiesStruct)
    {
        this.m_properties = pCachePropertiesStruct;
    }

    public void SetMode(byte uchMode)
    {
        this.m_uchMode = uchMode;
    }
        
    public void Clear()
    {
        this.m_pEEPROM?.Clear();
        this.m_pFLASH?.Clear();
        this.m_pRAM?.Clear();            
    }

    internal void AddData(ApciDbPorted.DescrambledParameterStruct pParameterStruct, ushort usDataLength, byte[] dataToAdd)
    {
        uint addrOfPar = (uint)pParameterStruct.lAddress;
        if (IsOnEEPROM(pParameterStruct))
        {
            if (this.m_pEEPROM == null)
            {
                this.m_pEEPROM = new CacheSegment(2);
            }                
            // Only the first usDataLength bytes of the buffer are stored.
            this.m_pEEPROM.AddData(addrOfPar, dataToAdd.Take(usDataLength).ToList());
        }
        else if (IsOnFLASH(pParameterStruct))
        {
            if (this.m_pFLASH == null)
            {
                this.m_pFLASH = new CacheSegment(3);
            }
            this.m_pFLASH.AddData(addrOfPar, dataToAdd.Take(usDataLength).ToList());
        }
        else
        {
            if (this.m_pRAM == null)
            {
                this.m_pRAM = new CacheSegment(3);
            }
            this.m_pRAM.AddData(addrOfPar, dataToAdd.Take(usDataLength).ToList());
        }
    }

    public bool GetDataAndOrLength(ApciDbPorted.DescrambledParameterStruct pParameterStruct, out ushort dataLength, byte[] puchBuffer)
    {                    
        CacheSegment memorySegment;
        if (IsOnEEPROM(pParameterStruct))
        {
            memorySegment = this.m_pEEPROM;
        }
        else if (IsOnFLASH(pParameterStruct))
        {
            memorySegment = this.m_pFLASH;
        }
        else
        {
            memorySegment = this.m_pRAM;
        }

        if (memorySegment == null)
        {
            // No tree exists for this area yet, so nothing is cached and only the read length is
            // reported.
            dataLength = GetLengthWithNoMap(this.m_properties, pParameterStruct);
            return false;                
        }

        // On a hit, dataLength is the exact parameter length and that many bytes are copied to the
        // buffer starting at index 0.
        dataLength = ParameterHandler.CalculateDataLength(pParameterStruct);
        if (memorySegment.GetData((uint)pParameterStruct.lAddress, dataLength, out var dataTemp))
        {
            Array.Copy(dataTemp.ToArray(), 0, puchBuffer, 0, dataTemp.Count);
            return true;
        }

        dataLength = GetLengthWithNoMap(this.m_properties, pParameterStruct);
        return false;
    }

    public static ushort GetLengthWithNoMap(CacheProperties pCachePropertiesStruct, ApciDbPorted.DescrambledParameterStruct pParameterStruct)
    {
        ushort parameterLength = ParameterHandler.CalculateDataLength(pParameterStruct);
        // With the standard frame size of 21, this gives 15 payload bytes.
        byte dataFrame = (byte)(pCachePropertiesStruct.uchFrameSize - FRAME_OVERHEAD);
        ushort dataLength = GetRoundedFrameLength(parameterLength, dataFrame);

        if (IsOnEEPROM(pParameterStruct))
        {
            dataLength = LimitToEepromArea(dataLength, parameterLength, pParameterStruct);
            dataLength = EnsureAtLeastParameterLength(dataLength, parameterLength);
            dataLength = EnsureExtraBytesWithinOneFrame(dataLength, parameterLength, dataFrame);
        }

        return dataLength;
    }

    private static ushort GetRoundedFrameLength(ushort parameterLength, byte dataFrame)
    {
        ushort dataLength = parameterLength;
        // Rounds up to whole frames. With a 15-byte frame, 4 becomes 15 and 16 becomes 30.
        if (dataLength % dataFrame > 0)
        {
            dataLength += (byte)(dataFrame - (dataLength % dataFrame));
        }
        return dataLength;
    }

    private static ushort LimitToEepromArea(ushort dataLength, ushort parameterLength, ApciDbPorted.DescrambledParameterStruct parameterStruct)
    {
        uint addrOfPar = (uint)parameterStruct.lAddress;
        uint addrOfParChk = (uint)parameterStruct.lChecksumAddress;
        // Unless the checksum address is 0xFFFFFFFF, a parameter lying more than one byte past it
        // reads only its own length.
        if (addrOfParChk < 0xFFFFFFFF && addrOfPar > addrOfParChk + 1)
        {
            return parameterLength;
        }

        uint distanceToBorder = GetDistanceToAreaBorder(addrOfPar, addrOfParChk);
        if (dataLength <= distanceToBorder)
        {
            return dataLength;
        }
        return (byte)distanceToBorder;
    }

    private static uint GetDistanceToAreaBorder(uint address, uint addressOfChecksum)
    {
        if (address <= addressOfChecksum)
        {
            // Counts from the address through the checksum address and one byte beyond it.
            // Example: address 0x10 with checksum 0x14 gives 6, so a rounded length of 15 is cut
            // to 6.
            return addressOfChecksum - address + 2;
        }

        if (address - addressOfChecksum == 1)
        {
            return 1;
        }

        return 0;
    }

    private static ushort EnsureAtLeastParameterLength(ushort dataLength, ushort parameterLength)
    {
        if (dataLength < parameterLength)
        {
            return parameterLength;
        }
        return dataLength;
    }

    private static ushort EnsureExtraBytesWithinOneFrame(ushort dataLength, ushort parameterLength, byte dataFrame)
    {
        // The bytes beyond the parameter must stay under one frame. Otherwise the length falls
        // back to the parameter length rounded up to a frame. Example with a 15-byte frame: a
        // parameter of 4 with a length of 20 gives 15.
        if (dataLength > parameterLength && dataLength - parameterLength > dataFrame - 1)
        {
            if (parameterLength % dataFrame > 0)
            {
                return (byte)(parameterLength + dataFrame - (parameterLength % dataFrame));
            }
            return parameterLength;
        }
        return dataLength;
    }

    private static bool IsOnEEPROM(ApciDb.ParameterStruct pParameterStruct)
    {
        // Area 254 is FLASH; larger values fall through to RAM.
        return pParameterStruct.bAreaNumber < 254;
    }

    private static bool IsOnFLASH(ApciDb.ParameterStruct pParameterStruct)
    {
        return pParameterStruct.bAreaNumber == 254;
    }
}
