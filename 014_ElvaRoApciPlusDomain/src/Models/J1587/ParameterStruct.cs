/*
 * Builds a 90-byte scrambled record for one J1587 parameter. SetBuffer collects password bytes,
 * addresses, scaling values and the character codes of the parameter code and software part number
 * into the packed BufferElements struct. CalculateCheckSum folds those values and this object's
 * own settings into an XOR checksum. GetBuffer then masks several fields, marshals the struct to
 * 60 bytes and XORs each byte with a rolling key. The settings must be assigned before SetBuffer,
 * because the checksum reads them at that moment.
 */
using System;
using System.Runtime.InteropServices;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    public class ParameterStruct : IParameterStruct
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public string MinParameterCode { get; set; } = null!;
        public string MaxParameterCode { get; set; } = null!;
        /// <summary>
        /// Mask through NumberOfDecimals, except the code strings, reach the buffer only through
        /// the checksum. None of these values is written into the struct.
        /// </summary>
        public int Mask { get; set; }
        public byte Format { get; set; }
        public byte Level { get; set; }
        public byte DataSize { get; set; }
        public byte EditLevel { get; set; }
        public string XAxisParameterCode { get; set; } = null!;
        public string YAxisParameterCode { get; set; } = null!;
        public short XAxisNumberOfData { get; set; }
        public short YAxisNumberOfData { get; set; }
        public byte UnitCode { get; set; }
        public byte QuantityCode { get; set; }
        public int EnumCode { get; set; }
        public byte AreaNumber { get; set; }
        public byte NumberOfDecimals { get; set; }
        /// <summary>
        /// Null until SetBuffer runs, and each SetBuffer call replaces it with a new array.
        /// </summary>
        public byte[] Buffer { get; private set; } = null!;

        /// <summary>
        /// The read password pair comes from the EEPROM set if present, otherwise from the flash
        /// set, otherwise 0. The read/write pair comes from EEPROM, otherwise RAM, otherwise 0.
        /// ChecksumAddress comes only from EEPROM. mainSoftware, binding and metadata are used
        /// without null checks, so they must not be null.
        /// </summary>
        public void SetBuffer(byte mid, IDataSet1EepromPassword dst1Eeprom, IDataSet1FlashPassword dst1Flash, IDataSet1RamPassword dst1Ram, IMainSoftware mainSoftware, IMidParameterBinding binding, IParameterMetadata metadata)
        {
            // The part number is taken as decimal text and its first nine characters are stored
            // one per byte. For example, text "20512345" fills bytes 0 to 7, and SwPartNumber8
            // becomes 0 because the text has only eight characters.
            string partNumber = $"{mainSoftware.PartNumber}";
            var elements = new BufferElements
            {
                Random1 = 120,
                Random2 = 111,
                Random3 = 200,
                MidNumber = mid,
                Address = binding.Address,
                PwReadHighByte = dst1Eeprom != null ? dst1Eeprom.PasswordReadHighByte : dst1Flash != null ? dst1Flash.PasswordReadHighByte : (byte)0,
                PwReadLowByte = dst1Eeprom != null ? dst1Eeprom.PasswordReadLowByte : dst1Flash != null ? dst1Flash.PasswordReadLowByte : (byte)0,
                PwReadWriteHighByte = dst1Eeprom != null ? dst1Eeprom.PasswordReadWriteHighByte : dst1Ram != null ? dst1Ram.PasswordReadWriteHighByte : (byte)0,
                PwReadWriteLowByte = dst1Eeprom != null ? dst1Eeprom.PasswordReadWriteLowByte : dst1Ram != null ? dst1Ram.PasswordReadWriteLowByte : (byte)0,
                ChecksumAddress = dst1Eeprom != null ? (int)dst1Eeprom.ChecksumAddress : 0,
                ParameterCode0 = GetByteFromString(metadata.ParameterCode, 0),
                ParameterCode1 = GetByteFromString(metadata.ParameterCode, 1),
                ParameterCode2 = GetByteFromString(metadata.ParameterCode, 2),
                ParameterCode3 = GetByteFromString(metadata.ParameterCode, 3),
                ParameterCode4 = GetByteFromString(metadata.ParameterCode, 4),
                ParameterCode5 = GetByteFromString(metadata.ParameterCode, 5),
                Invert = metadata.Invert,
                PreOffset = metadata.PreOffset,
                Resolution = metadata.Resolution,
                Offset = metadata.Offset,
                Signed = metadata.Signed,
                ByteOrder = mainSoftware.ByteOrder,
                SwPartNumber0 = GetByteFromString(partNumber, 0),
                SwPartNumber1 = GetByteFromString(partNumber, 1),
                SwPartNumber2 = GetByteFromString(partNumber, 2),
                SwPartNumber3 = GetByteFromString(partNumber, 3),
                SwPartNumber4 = GetByteFromString(partNumber, 4),
                SwPartNumber5 = GetByteFromString(partNumber, 5),
                SwPartNumber6 = GetByteFromString(partNumber, 6),
                SwPartNumber7 = GetByteFromString(partNumber, 7),
                SwPartNumber8 = GetByteFromString(partNumber, 8)
            };
            // The checksum must be set here, before GetBuffer receives its copy of the struct.
            // Computed at this point, it covers the unmasked field values.
            elements.Checksum = CalculateCheckSum(elements);
            Buffer = GetBuffer(elements);
        }

        /// <summary>
        /// XORs this object's settings with the selected struct fields and a constant; byte and
        /// short values are widened to int first. Because XOR ignores order, flipping one bit in
        /// any included value flips the same bit in the result. Parameter-code bytes, part-number
        /// bytes and the float fields are not included.
        /// </summary>
        private int CalculateCheckSum(BufferElements props)
        {
            return 0 ^ Mask ^ Format ^ Level ^ DataSize ^ EditLevel ^ XAxisNumberOfData ^ YAxisNumberOfData
                ^ UnitCode ^ QuantityCode ^ EnumCode ^ AreaNumber
                ^ props.MidNumber ^ props.PwReadHighByte ^ props.Random1 ^ props.PwReadWriteHighByte
                ^ props.ChecksumAddress ^ props.ByteOrder ^ props.PwReadWriteLowByte ^ props.Address
                ^ props.Random2 ^ props.PwReadLowByte ^ props.Signed ^ props.Random3 ^ props.Invert
                ^ NumberOfDecimals ^ 6453739;
        }

        /// <summary>
        /// props arrives as a copy, so the masking below never changes the caller's struct.
        /// </summary>
        private static byte[] GetBuffer(BufferElements props)
        {
            // Only indices 0 to 59 are written, because the packed struct is 60 bytes. Bytes 60 to
            // 89 stay zero.
            byte[] buffer = new byte[90];
            props.Address ^= props.Random2;
            props.ChecksumAddress ^= props.Random1;
            props.PwReadWriteLowByte ^= 123;
            // The high byte is XORed with the already-masked low byte, giving high ^ (low ^ 123).
            // Swapping these two lines would change the result, and the same holds for the read
            // pair below.
            props.PwReadWriteHighByte ^= props.PwReadWriteLowByte;
            props.PwReadLowByte ^= 56;
            props.PwReadHighByte ^= props.PwReadLowByte;

            // Returns the struct's fields in declaration order with no padding.
            byte[] bytes = props.GetBytes();
            byte seed = props.Random3;
            byte key = props.Random3;
            // key is a byte, so key += 146 wraps modulo 256. Starting from 200, the keys run 200,
            // 90, 236, 126, and so on, and byte 0 becomes bytes[0] ^ 200 ^ 57.
            for (int index = 0; index < 60; index++)
            {
                buffer[index] = bytes[index];
                buffer[index] = (byte)(bytes[index] ^ key);
                buffer[index] ^= 57;
                key += 146;
            }
            // The last byte held the scrambled Random3. It is overwritten with the plain starting
            // key.
            buffer[59] = seed;
            return buffer;
        }

        /// <summary>
        /// Returns 0 when the string is null, empty or shorter than index + 1. Otherwise it casts
        /// the char to byte, which keeps only the low 8 bits.
        /// </summary>
        private static byte GetByteFromString(string s, int index)
        {
            if (string.IsNullOrEmpty(s))
            {
                return 0;
            }
            if (index >= s.Length)
            {
                return 0;
            }
            return (byte)s[index];
        }

        /// <summary>
        /// Sequential layout with Pack = 1 puts the fields back to back, for 60 bytes in total.
        /// Adding, moving or retyping a field changes every later offset and the size that
        /// GetBuffer's 60-step loop assumes. The Dummy fields are never set and stay 0.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BufferElements
        {
            public byte MidNumber;
            public byte PwReadHighByte;
            public int Random1;
            public byte ParameterCode0;
            public byte ParameterCode1;
            public byte ParameterCode2;
            public byte ParameterCode3;
            public byte ParameterCode4;
            public byte ParameterCode5;
            public byte Invert;
            public byte PwReadWriteHighByte;
            /// <summary>
            /// Sits at bytes 14 to 17 of the marshalled record.
            /// </summary>
            public int Checksum;
            public float PreOffset;
            public int ChecksumAddress;
            public byte ByteOrder;
            public byte SwPartNumber0;
            public byte SwPartNumber1;
            public byte SwPartNumber2;
            public byte SwPartNumber3;
            public byte SwPartNumber4;
            public byte SwPartNumber5;
            public byte SwPartNumber6;
            public byte SwPartNumber7;
            public byte SwPartNumber8;
            public byte PwReadWriteLowByte;
            public byte Dummy1;
            public int Address;
            public int Random2;
            public float Resolution;
            public byte PwReadLowByte;
            public byte Dummy2;
            public byte Dummy3;
            public byte Dummy4;
            public float Offset;
            public byte Signed;
            public byte Random3;

            /// <summary>
            /// Copies the struct through unmanaged memory, and the finally block frees that memory
            /// even if the copy throws.
            /// </summary>
            internal readonly byte[] GetBytes()
            {
                int size = Marshal.SizeOf<BufferElements>();
                byte[] result = new byte[size];
                IntPtr pointer = IntPtr.Zero;
                try
                {
                    pointer = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(this, pointer, true);
                    Marshal.Copy(pointer, result, 0, size);
                }
                finally
                {
                    Marshal.FreeHGlobal(pointer);
                }
                return result;
            }
        }
    }
}
