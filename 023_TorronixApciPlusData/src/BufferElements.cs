/*
 * A fixed binary record of bytes, 32-bit integers and floats whose layout is set by declaration
 * order and one-byte packing, so it can be mapped onto a raw buffer field by field.
 */
using System;
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Pack = 1 removes padding, so Int32 fields sit at unaligned offsets, for example lRandom1 at
    /// offset 2 after two single bytes, and the struct totals 60 bytes; reordering or retyping any
    /// field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    struct BufferElements
    {
        public byte uchMIDNumber;
        public byte uchPWReadHighByte;
        public Int32 lRandom1;
        public Byte szParameterCode0;
        public Byte szParameterCode1;
        public Byte szParameterCode2;
        public Byte szParameterCode3;
        public Byte szParameterCode4;
        public Byte szParameterCode5;
        public Byte uchInvert;
        public Byte uchPWReadWriteHighByte;
        public Int32 lChecksum;
        public float fPreOffset;
        public Int32 lChecksumAddress;
        public Byte uchByteOrder;
        /// <summary>
        /// The nine single-byte fields are laid out one after another at offsets 27 to 35.
        /// </summary>
        public Byte szSWPartNumber0;
        public Byte szSWPartNumber1;
        public Byte szSWPartNumber2;
        public Byte szSWPartNumber3;
        public Byte szSWPartNumber4;
        public Byte szSWPartNumber5;
        public Byte szSWPartNumber6;
        public Byte szSWPartNumber7;
        public Byte szSWPartNumber8;
        public byte uchPWReadWriteLowByte;
        public Byte DUMMY1;
        public Int32 lAddress;
        public Int32 lRandom2;
        public float fResolution;
        public Byte uchPWReadLowByte;
        public Byte DUMMY2;
        public Byte DUMMY3;
        public Byte DUMMY4;
        public float fOffset;
        public Byte uchSigned;
        public Byte uchRandom3;
    };
}
