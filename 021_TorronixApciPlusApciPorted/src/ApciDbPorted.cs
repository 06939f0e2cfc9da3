/*
 * Holds the parameter-database enumerations and the code that moves a parameter record between its
 * raw byte buffer and named fields. DescrambledParameterStruct copies the metadata of a
 * ParameterStruct and unpacks the rest from fixed offsets of bBuffer. DescrambleParameterStruct
 * removes a byte-wise XOR mask and field-level XORs, then checks an XOR checksum, and Scramble
 * runs those steps in reverse. Both repack the fields through ParameterStructBuffer.GetBytes,
 * which writes at the same offsets the readers use, so a change to one offset must be made in
 * every reader and in GetBytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Logging;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
namespace Torronix.ApciPlus.ApciPorted
{
  public static  class  ApciDbPorted
    {

        public const byte APCI_CODE_WABCO = 0; 
        public const byte APCI_CODE_OFF_VEHICLE_TEST = 200;

        /// <summary>
        /// Parameter formats as the database numbers them (0 numeric, 1 string, 2 to 6 tables and
        /// axes); the element count is X, Y or X*Y as CalculateDataLength takes it.
        /// </summary>
        public enum Format : byte
        {
            Numeric = 0,
            String = 1,
            Characteristic = 2,
            Characteristic16 = 3,
            CharacteristicSurface = 4,
            Bool = 5,
            Characteristic8 = 6
        }

        public enum Sign : byte
        {
            Unsigned = 0,
            Signed = 1,
            Float = 2
        }

        public enum ByteOrder : byte
        {
            HiLo = 0,
            LoHi = 1
        }

        /// <summary>
        /// Edit levels as the database numbers them: read only, read-write, write only.
        /// </summary>
        public enum EditLevel : byte
        {
            Level0 = 0,
            Level1 = 1,
            Level2 = 2
        }

        /// <summary>
        /// Area numbers with their own access; 254 (flash) and 255 (RAM) and the other EEPROM
        /// areas go through the memory-area path.
        /// </summary>
        public enum ParameterAccess : byte
        {
            AreaNumberEEPROM = 252,
            AreaNumberSerial = 253
        }

        /// <summary>
        /// Memory a parameter is read from or written to, given to Login as the login level: the
        /// EEPROM is opened read-write (3), the memory area for reading (4, flash read) or writing
        /// (5, RAM and flash write), the serial area by the master read (1). Test logins use 6 and 7.
        /// </summary>
        public enum MemoryType : byte
        {
            AciSpace = 1,
            EEPROM = 3,
            MemoryAreaRead = 4,
            MemoryArea = 5
        }

        /// <summary>
        /// Request command bytes of the memory reads and writes.
        /// </summary>
        public enum MessageId : byte
        {
            ReadNVArea = Tea2.Pcmd.ReadEepromCells,
            WriteNVArea = Tea2.Pcmd.WriteEeprom,
            ReadMemArea = Tea2.Pcmd.ReadRam2Byte,
            WriteMemArea = Tea2.Pcmd.WriteRam2ByteAddress,
            ReadExtMemArea = Tea2.Pcmd.ReadRamAndFlash3Byte,
            WriteExtNVArea = Tea2.Pcmd.WriteRam3ByteAddress
        }

        /// <summary>
        /// Reply command bytes of the memory-area reads and writes.
        /// </summary>
        public enum MemoryMessageId : byte
        {
            MemoryAreaDataReadSuccessfully = Tea2.Pcmd.RespRead2ByteRam,
            MemoryAreaDataWrittenSuccessfully = Tea2.Pcmd.Acknowledge
        }
        #region Descrambeling datatypes

        /// <summary>
        /// Record whose extra fields live inside bBuffer. The constructors and both transforms read
        /// them from fixed offsets 0 to 59, with bytes 37 and 51 to 53 unused. IsDescrabled marks
        /// whether DescrambleParameterStruct has run on it.
        /// </summary>
        public class DescrambledParameterStruct : ParameterStruct
        {
            /// <summary>
            /// Copies the metadata fields one by one. When a buffer exists, it unpacks that buffer
            /// as it stands without removing any mask, so for a scrambled buffer every unpacked
            /// field holds masked values until DescrambleParameterStruct runs. The buffer must hold
            /// at least 60 bytes or the reads throw.
            /// </summary>
            public DescrambledParameterStruct(ParameterStruct parameterStruct)
            {
                this.dMin = parameterStruct.dMin;
                this.dMax = parameterStruct.dMax;
                this.szMinParameterCode = parameterStruct.szMinParameterCode;
                this.szMaxParameterCode = parameterStruct.szMaxParameterCode;
                this.nMask = parameterStruct.nMask;
                this.bFormat = parameterStruct.bFormat;
                this.bLevel = parameterStruct.bLevel;
                this.bDataSize = parameterStruct.bDataSize;
                this.bEditLevel = parameterStruct.bEditLevel;
                this.szXAxisParameterCode = parameterStruct.szXAxisParameterCode;
                this.szYAxisParameterCode = parameterStruct.szYAxisParameterCode;
                this.sXAxisNumberOfData = parameterStruct.sXAxisNumberOfData;
                this.sYAxisNumberOfData = parameterStruct.sYAxisNumberOfData;
                this.bUnitCode = parameterStruct.bUnitCode;
                this.bQuantityCode = parameterStruct.bQuantityCode;
                this.nEnumCode = parameterStruct.nEnumCode;
                this.bAreaNumber = parameterStruct.bAreaNumber;
                this.bNumberOfDecimals = parameterStruct.bNumberOfDecimals;
                bBuffer = null;
                if (parameterStruct.bBuffer != null)
                {
                    // A fresh array is taken so that descrambling in place later changes only this
                    // object's bytes and leaves the source struct's buffer as it was.
                    bBuffer = new byte[parameterStruct.bBuffer.Length];
                    parameterStruct.bBuffer.CopyTo(bBuffer, 0);
                    uchMIDNumber = bBuffer[0];
                    uchPWReadHighByte = bBuffer[1];
                    // BitConverter reads in the machine's byte order, the same order GetBytes
                    // writes with, so a buffer packed and read on one machine round-trips.
                    lRandom1 = BitConverter.ToInt32(bBuffer, 2);
                    // The parameter code is the six bytes at offset 6, copied one per char; the
                    // part number below takes the nine bytes at offset 27.
                    Array.Copy(bBuffer, 6, szParameterCode, 0, 6);
                    uchInvert = bBuffer[12];
                    uchPWReadWriteHighByte = bBuffer[13];
                    lCheckSum = BitConverter.ToInt32(bBuffer, 14);
                    fPreOffset = BitConverter.ToSingle(bBuffer, 18);
                    lChecksumAddress = BitConverter.ToInt32(bBuffer, 22);
                    uchByteOrder = bBuffer[26];
                    Array.Copy(bBuffer, 27, szSWPartNumber, 0, 9);
                    uchPWReadWriteLowByte = bBuffer[36];
                    lAddress = BitConverter.ToInt32(bBuffer, 38);
                    lRandom2 = BitConverter.ToInt32(bBuffer, 42);
                    fResolution = BitConverter.ToSingle(bBuffer, 46);
                    uchPWReadLowByte = bBuffer[50];
                    fOffset = BitConverter.ToSingle(bBuffer, 54);
                    uchSigned = bBuffer[58];
                    uchRandom3 = bBuffer[59];
                }
            }

            /// <summary>
            /// Only the packed bytes are taken here. The inherited metadata stays at its defaults
            /// and the named fields stay unset until DescrambleParameterStruct fills them from
            /// bBuffer, which GetBytes sizes at 90 bytes.
            /// </summary>
            public DescrambledParameterStruct(ParameterStructBuffer parameterStructBuffer)
            {
                bBuffer = parameterStructBuffer.GetBytes();
            }
            public byte uchMIDNumber;
            public byte uchPWReadHighByte;
            public int lRandom1;
            public char[] szParameterCode = new char[6];
            public byte uchInvert;
            public byte uchPWReadWriteHighByte;
            public int lCheckSum;
            public float fPreOffset;
            public int lChecksumAddress;
            public byte uchByteOrder;
            public char[] szSWPartNumber = new char[9];
            public byte uchPWReadWriteLowByte;
            public int lAddress;
            public int lRandom2;
            public float fResolution;
            public byte uchPWReadLowByte;
            public float fOffset;
            public byte uchSigned;
            public byte uchRandom3;
            /// <summary>
            /// Set by DescrambleParameterStruct before the checksum is compared, so it is true
            /// after any run, whether or not the checksum matched.
            /// </summary>
            public bool IsDescrabled;


            /// <summary>
            /// Works in place on OutParameterStruct. When isScrambled is true it unmasks bytes 0 to
            /// 58 and undoes the field XORs, then repacks bBuffer from the plain fields and returns
            /// true only if the recomputed checksum equals lCheckSum. With isScrambled false the
            /// buffer is taken as plain and is only unpacked, repacked and checked. A null bBuffer
            /// throws.
            /// </summary>
            public static bool DescrambleParameterStruct(DescrambledParameterStruct OutParameterStruct,
                bool isScrambled = true)
            {
                byte Temp;

                if (isScrambled)
                {
                    // The key starts at byte 59, which the loop never touches, so it is read
                    // unmasked. Each byte is XORed with 0x39 and the key, and the key grows by
                    // 0x92 modulo 256. With byte 59 at 0x10, byte 0 is XORed with 0x29, byte 1
                    // with 0x9B (key 0xA2) and byte 2 with 0x0D (key 0x34).
                    Temp = OutParameterStruct.bBuffer[59];

                    for (int i = 0; i <= 58; i++)
                    {
                        OutParameterStruct.bBuffer[i] = (byte)(OutParameterStruct.bBuffer[i] ^ 0x39);
                        OutParameterStruct.bBuffer[i] = (byte)(OutParameterStruct.bBuffer[i] ^ Temp);
                        Temp = (byte)(Temp + 0x92);
                    }
                }
                // Fields are read again after unmasking, from the same offsets the constructor
                // uses.
                OutParameterStruct.uchMIDNumber = OutParameterStruct.bBuffer[0];
                OutParameterStruct.uchPWReadHighByte = OutParameterStruct.bBuffer[1];
                OutParameterStruct.lRandom1 = BitConverter.ToInt32(OutParameterStruct.bBuffer, 2);
                Array.Copy(OutParameterStruct.bBuffer, 6, OutParameterStruct.szParameterCode, 0, 6);
                OutParameterStruct.uchInvert = OutParameterStruct.bBuffer[12];
                OutParameterStruct.uchPWReadWriteHighByte = OutParameterStruct.bBuffer[13];
                OutParameterStruct.lCheckSum = BitConverter.ToInt32(OutParameterStruct.bBuffer, 14);
                OutParameterStruct.fPreOffset = BitConverter.ToSingle(OutParameterStruct.bBuffer, 18);
                OutParameterStruct.lChecksumAddress = BitConverter.ToInt32(OutParameterStruct.bBuffer, 22);
                OutParameterStruct.uchByteOrder = OutParameterStruct.bBuffer[26];
                Array.Copy(OutParameterStruct.bBuffer, 27, OutParameterStruct.szSWPartNumber, 0, 9);
                OutParameterStruct.uchPWReadWriteLowByte = OutParameterStruct.bBuffer[36];
                OutParameterStruct.lAddress = BitConverter.ToInt32(OutParameterStruct.bBuffer, 38);
                OutParameterStruct.lRandom2 = BitConverter.ToInt32(OutParameterStruct.bBuffer, 42);
                OutParameterStruct.fResolution = BitConverter.ToSingle(OutParameterStruct.bBuffer, 46);
                OutParameterStruct.uchPWReadLowByte = OutParameterStruct.bBuffer[50];
                OutParameterStruct.fOffset = BitConverter.ToSingle(OutParameterStruct.bBuffer, 54);
                OutParameterStruct.uchSigned = OutParameterStruct.bBuffer[58];
                OutParameterStruct.uchRandom3 = OutParameterStruct.bBuffer[59];
                if (isScrambled)
                {
                    // The two addresses were XORed with the random words when scrambled; XORing
                    // again with the same words restores them.
                    OutParameterStruct.lAddress = OutParameterStruct.lAddress ^ OutParameterStruct.lRandom2;
                    OutParameterStruct.lChecksumAddress = OutParameterStruct.lChecksumAddress ^
                                                          OutParameterStruct.lRandom1;
                    // The high byte is restored first, while the low byte still holds its masked
                    // value, because Scramble XORed the high byte with the already masked low
                    // byte. Swapping these two steps would give a wrong high byte. The read pair
                    // below follows the same order.
                    OutParameterStruct.uchPWReadWriteHighByte = (byte)(OutParameterStruct.uchPWReadWriteHighByte ^
                                                                       OutParameterStruct.uchPWReadWriteLowByte);
                    OutParameterStruct.uchPWReadWriteLowByte =
                        (byte)(OutParameterStruct.uchPWReadWriteLowByte ^ 0x7b);
                    OutParameterStruct.uchPWReadHighByte = (byte)(OutParameterStruct.uchPWReadHighByte ^
                                                                  OutParameterStruct.uchPWReadLowByte);
                    OutParameterStruct.uchPWReadLowByte = (byte)(OutParameterStruct.uchPWReadLowByte ^ 0x38);
                }
                // Repacking makes bBuffer hold the plain fields. CreateBuffer cuts the codes to 5
                // and 8 chars, the unused bytes become zero, and the array becomes 90 bytes long.
                var recreateBuffer = CreateBuffer(OutParameterStruct);
                OutParameterStruct.bBuffer = recreateBuffer.GetBytes();
                // The checksum is the XOR of the inherited metadata, the unpacked byte and int
                // fields, and a fixed constant; the floats, the two text codes and lCheckSum
                // itself are left out. Because XOR is used, the order of terms does not matter,
                // but the set of terms and the constant must match Scramble exactly.
                var Sum = 0;
                Sum = Sum ^ OutParameterStruct.nMask;
                Sum = Sum ^ OutParameterStruct.bFormat;
                Sum = Sum ^ OutParameterStruct.bLevel;
                Sum = Sum ^ OutParameterStruct.bDataSize;
                Sum = Sum ^ OutParameterStruct.bEditLevel;
                Sum = Sum ^ OutParameterStruct.sXAxisNumberOfData;
                Sum = Sum ^ OutParameterStruct.sYAxisNumberOfData;
                Sum = Sum ^ OutParameterStruct.bUnitCode;
                Sum = Sum ^ OutParameterStruct.bQuantityCode;
                Sum = Sum ^ OutParameterStruct.nEnumCode;
                Sum = Sum ^ OutParameterStruct.bAreaNumber;
                Sum = Sum ^ OutParameterStruct.uchMIDNumber;
                Sum = Sum ^ OutParameterStruct.uchPWReadHighByte;
                Sum = Sum ^ OutParameterStruct.lRandom1;
                Sum = Sum ^ OutParameterStruct.uchPWReadWriteHighByte;
                Sum = Sum ^ OutParameterStruct.lChecksumAddress;
                Sum = Sum ^ OutParameterStruct.uchByteOrder;
                Sum = Sum ^ OutParameterStruct.uchPWReadWriteLowByte;
                Sum = Sum ^ OutParameterStruct.lAddress;
                Sum = Sum ^ OutParameterStruct.lRandom2;
                Sum = Sum ^ OutParameterStruct.uchPWReadLowByte;
                Sum = Sum ^ OutParameterStruct.uchSigned;
                Sum = Sum ^ OutParameterStruct.uchRandom3;
                Sum = Sum ^ OutParameterStruct.uchInvert;
                Sum = Sum ^ OutParameterStruct.bNumberOfDecimals;
                const int cKeyCodeAreaVersion1 = 0x6279EB;
                Sum = Sum ^ cKeyCodeAreaVersion1;
                OutParameterStruct.IsDescrabled = true;
                // A mismatch returns false but still leaves the struct unpacked and repacked as
                // above.
                if (Sum == OutParameterStruct.lCheckSum)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Copies only the buffer fields, not the inherited metadata. Taking at most 5 and 8
            /// chars keeps each text under the widths CopyString demands (6 and 9), so the last
            /// byte of each text field is always zero.
            /// </summary>
            private static ParameterStructBuffer CreateBuffer(DescrambledParameterStruct OutParameterStruct)
            {
                return new ParameterStructBuffer()
                {
                    uchMIDNumber = OutParameterStruct.uchMIDNumber,
                    lRandom1 = OutParameterStruct.lRandom1,
                    szParameterCode = new string(OutParameterStruct.szParameterCode.Take(5).ToArray()),
                    uchInvert = OutParameterStruct.uchInvert,
                    lCheckSum = OutParameterStruct.lCheckSum,
                    fPreOffset = OutParameterStruct.fPreOffset,
                    uchByteOrder = OutParameterStruct.uchByteOrder,
                    szSWPartNumber = new string(OutParameterStruct.szSWPartNumber.Take(8).ToArray()),
                    lRandom2 = OutParameterStruct.lRandom2,
                    fResolution = OutParameterStruct.fResolution,
                    fOffset = OutParameterStruct.fOffset,
                    uchSigned = OutParameterStruct.uchSigned,
                    uchRandom3 = OutParameterStruct.uchRandom3,
                    lAddress = OutParameterStruct.lAddress,
                    lChecksumAddress = OutParameterStruct.lChecksumAddress,
                    uchPWReadWriteHighByte = OutParameterStruct.uchPWReadWriteHighByte,
                    uchPWReadWriteLowByte = OutParameterStruct.uchPWReadWriteLowByte,
                    uchPWReadHighByte = OutParameterStruct.uchPWReadHighByte,
                    uchPWReadLowByte = OutParameterStruct.uchPWReadLowByte
                };
            }

            /// <summary>
            /// Inverse of DescrambleParameterStruct, done in place. It fixes the random fields,
            /// computes lCheckSum from the plain values, applies the field XORs, repacks and masks
            /// bytes 0 to 58, then unpacks the masked bytes back into the fields. Afterwards the
            /// fields hold the same masked values the constructor would read from that buffer.
            /// </summary>
            public static void Scramble(DescrambledParameterStruct parameterStruct)
            {
                // The random words are fixed at 1, 2 and 3, so the same input always yields the
                // same bytes and the mask key starts at 3.
                parameterStruct.lRandom1 = 1;
                parameterStruct.lRandom2 = 2;
                parameterStruct.uchRandom3 = 3;
                // The sum uses the plain field values after the random words are set, which is
                // what DescrambleParameterStruct recomputes once it has undone every mask.
                var Sum = 0;
                Sum = Sum ^ parameterStruct.nMask;
                Sum = Sum ^ parameterStruct.bFormat;
                Sum = Sum ^ parameterStruct.bLevel;
                Sum = Sum ^ parameterStruct.bDataSize;
                Sum = Sum ^ parameterStruct.bEditLevel;
                Sum = Sum ^ parameterStruct.sXAxisNumberOfData;
                Sum = Sum ^ parameterStruct.sYAxisNumberOfData;
                Sum = Sum ^ parameterStruct.bUnitCode;
                Sum = Sum ^ parameterStruct.bQuantityCode;
                Sum = Sum ^ parameterStruct.nEnumCode;
                Sum = Sum ^ parameterStruct.bAreaNumber;
                Sum = Sum ^ parameterStruct.uchMIDNumber;
                Sum = Sum ^ parameterStruct.uchPWReadHighByte;
                Sum = Sum ^ parameterStruct.lRandom1;
                Sum = Sum ^ parameterStruct.uchPWReadWriteHighByte;
                Sum = Sum ^ parameterStruct.lChecksumAddress;
                Sum = Sum ^ parameterStruct.uchByteOrder;
                Sum = Sum ^ parameterStruct.uchPWReadWriteLowByte;
                Sum = Sum ^ parameterStruct.lAddress;
                Sum = Sum ^ parameterStruct.lRandom2;
                Sum = Sum ^ parameterStruct.uchPWReadLowByte;
                Sum = Sum ^ parameterStruct.uchSigned;
                Sum = Sum ^ parameterStruct.uchRandom3;
                Sum = Sum ^ parameterStruct.uchInvert;
                Sum = Sum ^ parameterStruct.bNumberOfDecimals;
                const int cKeyCodeAreaVersion1 = 0x6279EB;
                Sum = Sum ^ cKeyCodeAreaVersion1;
                // Stored before the address and password XORs below, so the checksum covers
                // unmasked values.
                parameterStruct.lCheckSum = Sum;
                parameterStruct.lAddress = parameterStruct.lAddress ^ parameterStruct.lRandom2;
                parameterStruct.lChecksumAddress = parameterStruct.lChecksumAddress ^ parameterStruct.lRandom1;
                // The low byte is masked before the high byte is XORed with it;
                // DescrambleParameterStruct relies on this order.
                parameterStruct.uchPWReadWriteLowByte = (byte)(parameterStruct.uchPWReadWriteLowByte ^ 0x7b);
                parameterStruct.uchPWReadWriteHighByte = (byte)(parameterStruct.uchPWReadWriteHighByte ^
                                                                parameterStruct.uchPWReadWriteLowByte);
                parameterStruct.uchPWReadLowByte = (byte)(parameterStruct.uchPWReadLowByte ^ 0x38);
                parameterStruct.uchPWReadHighByte = (byte)(parameterStruct.uchPWReadHighByte ^
                                                           parameterStruct.uchPWReadLowByte);

                var recreateBuffer = CreateBuffer(parameterStruct);
                parameterStruct.bBuffer = recreateBuffer.GetBytes();
                // The key starts at uchRandom3, which is written unmasked at byte 59. With the
                // fixed value 3, byte 0 is XORed with 0x3A and byte 1 with 0xAC (key 0x95).
                Byte Temp = parameterStruct.uchRandom3;
                for (int i = 0; i <= 58; i++)
                {
                    parameterStruct.bBuffer[i] = (byte)(parameterStruct.bBuffer[i] ^ Temp);
                    parameterStruct.bBuffer[i] = (byte)(parameterStruct.bBuffer[i] ^ 0x39);
                    Temp = (byte)(Temp + 0x92);
                }
                // Reading the masked bytes back leaves the fields in the same state as after the
                // constructor, so passing this object to DescrambleParameterStruct restores the
                // plain values.
                parameterStruct.uchMIDNumber = parameterStruct.bBuffer[0];
                parameterStruct.uchPWReadHighByte = parameterStruct.bBuffer[1];
                parameterStruct.lRandom1 = BitConverter.ToInt32(parameterStruct.bBuffer, 2);
                Array.Copy(parameterStruct.bBuffer, 6, parameterStruct.szParameterCode, 0, 6);
                parameterStruct.uchInvert = parameterStruct.bBuffer[12];
                parameterStruct.uchPWReadWriteHighByte = parameterStruct.bBuffer[13];
                parameterStruct.lCheckSum = BitConverter.ToInt32(parameterStruct.bBuffer, 14);
                parameterStruct.fPreOffset = BitConverter.ToSingle(parameterStruct.bBuffer, 18);
                parameterStruct.lChecksumAddress = BitConverter.ToInt32(parameterStruct.bBuffer, 22);
                parameterStruct.uchByteOrder = parameterStruct.bBuffer[26];
                Array.Copy(parameterStruct.bBuffer, 27, parameterStruct.szSWPartNumber, 0, 9);
                parameterStruct.uchPWReadWriteLowByte = parameterStruct.bBuffer[36];
                parameterStruct.lAddress = BitConverter.ToInt32(parameterStruct.bBuffer, 38);
                parameterStruct.lRandom2 = BitConverter.ToInt32(parameterStruct.bBuffer, 42);
                parameterStruct.fResolution = BitConverter.ToSingle(parameterStruct.bBuffer, 46);
                parameterStruct.uchPWReadLowByte = parameterStruct.bBuffer[50];
                parameterStruct.fOffset = BitConverter.ToSingle(parameterStruct.bBuffer, 54);
                parameterStruct.uchSigned = parameterStruct.bBuffer[58];
                parameterStruct.uchRandom3 = parameterStruct.bBuffer[59];
            }

            public ParameterStruct ToParameterStructOnly()
            {
                return (ParameterStruct) Clone();
            }
        }

        /// <summary>
        /// Flat set of the buffer fields, with the texts held as strings; GetBytes packs them at
        /// the offsets DescrambledParameterStruct reads.
        /// </summary>
        public class ParameterStructBuffer
        {
            public byte[] GetBytes()
            {
                // The array is 90 bytes, but only offsets 0 to 59 are written; bytes 37, 51 to 53
                // and 60 onward stay zero.
                var returnStruct = new byte[90];
                CopyByte(this.uchMIDNumber, returnStruct, 0);
                CopyByte(this.uchPWReadHighByte, returnStruct, 1);
                CopyInt(this.lRandom1, returnStruct, 2);
                // A code of six or more Latin-1 bytes throws InvalidOperationException, and a null
                // string throws from the encoder.
                CopyString(this.szParameterCode, returnStruct, 6, 6);
                CopyByte(this.uchInvert, returnStruct, 12);
                CopyByte(this.uchPWReadWriteHighByte, returnStruct, 13);
                CopyInt(this.lCheckSum, returnStruct, 14);
                CopyFloat(this.fPreOffset, returnStruct, 18);
                CopyInt(this.lChecksumAddress, returnStruct, 22);
                CopyByte(this.uchByteOrder, returnStruct, 26);
                CopyString(this.szSWPartNumber, returnStruct, 27, 9);
                CopyByte(this.uchPWReadWriteLowByte, returnStruct, 36);
                CopyInt(this.lAddress, returnStruct, 38);
                CopyInt(this.lRandom2, returnStruct, 42);
                CopyFloat(this.fResolution, returnStruct, 46);
                CopyByte(this.uchPWReadLowByte, returnStruct, 50);
                CopyFloat(this.fOffset, returnStruct, 54);
                CopyByte(this.uchSigned, returnStruct, 58);
                CopyByte(this.uchRandom3, returnStruct, 59);
                return returnStruct;
            }


            /// <summary>
            /// Ints and floats go out as four bytes in the machine's byte order, matching the
            /// BitConverter reads.
            /// </summary>
            private static byte[] ConvertToBytes(int value)
            {
                return BitConverter.GetBytes(value);
            }

            private static byte[] ConvertToBytes(float value)
            {
                return BitConverter.GetBytes(value);
            }

            private static byte[] ConvertToBytes(string value)
            {
                // Latin-1 gives one byte per char, so the byte count checked in CopyString equals
                // the char count.
                return Encoding.Latin1.GetBytes(value);
            }

            private static void CopyByte(byte value, byte[] destination, int destinationIndex)
            {
                destination[destinationIndex] = value;
            }

            private static void CopyInt(int value, byte[] destination, int destinationIndex)
            {
                CopyBytes(ConvertToBytes(value), destination, destinationIndex, 4);
            }

            private static void CopyFloat(float value, byte[] destination, int destinationIndex)
            {
                CopyBytes(ConvertToBytes(value), destination, destinationIndex, 4);
            }

            /// <summary>
            /// The value must be shorter than noOfBytes (equal length throws too), which leaves at
            /// least one zero byte. For example, "ABC" with width 6 becomes 'A','B','C',0,0,0.
            /// </summary>
            private static void CopyString(string value, byte[] destination, int destinationIndex, int noOfBytes)
            {
                var source = ConvertToBytes(value);
                if (source.Length >= noOfBytes)
                {
                    throw new InvalidOperationException("Value \"" + value + "\" has too many characters.");
                }
                // The field is zeroed over its full width before the text is copied, so every byte
                // after the text is zero.
                CopyBytes(Enumerable.Repeat<byte>(0, noOfBytes).ToArray(), destination, destinationIndex, noOfBytes);
                CopyBytes(source, destination, destinationIndex, source.Length);
            }

            /// <summary>
            /// Array.Copy throws if the copy would run past either array.
            /// </summary>
            private static void CopyBytes(byte[] source, byte[] destination, int destinationIndex, int numberOfBytes)
            {
                Array.Copy(source, 0, destination, destinationIndex, numberOfBytes);
            }

            public byte uchMIDNumber;
            public byte uchPWReadHighByte;
            public int lRandom1;
            public string szParameterCode;
            public byte uchInvert;
            public byte uchPWReadWriteHighByte;
            public int lCheckSum;
            public float fPreOffset;
            public int lChecksumAddress;
            public byte uchByteOrder;
            public string szSWPartNumber;
            public byte uchPWReadWriteLowByte;
            public int lAddress;
            public int lRandom2;
            public float fResolution;
            public byte uchPWReadLowByte;
            public float fOffset;
            public byte uchSigned;
            public byte uchRandom3;
        }


        #endregion
    }
}
