/*
 * Byte-level integer helpers for protocol data. They find the fewest bytes that hold a value,
 * write the low-order bytes most significant first, and read 1, 2, 4 or 8 byte integers in a
 * chosen byte order. The results do not depend on the host's endianness. There is also a 32-bit
 * right rotation.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Utilities
{
    public static class BitConverterEx
    {
        /// <summary>
        /// Masks the value byte by byte from the top down and stops at the first nonzero byte.
        /// Example: 0x1234 has six zero high bytes and gives 2. Zero still gives 1, because the
        /// loop stops when count reaches 1.
        /// </summary>
        public static byte GetMinNumOfBytes(ulong value)
        {
            byte count = 8;
            for (ulong m = 0xFF00000000000000L; ((value & m) == 0) && (count > 1); count--, m >>= 8);
            return count;
        }

        public static byte GetMinNumOfBytes(uint value)
        {
            uint m = 0xFF000000;
            byte count;
            for (count = 4; ((value & m) == 0) && (count > 1); count--, m >>= 8);
            return count;
        }

        /// <summary>
        /// Keeps only the count low-order bytes, most significant first, and drops higher bytes.
        /// Example: 0x0102 with count 2 on a little-endian host has b = {02, 01, 0, ...} and i = 1,
        /// so ret becomes {01, 02}.
        /// </summary>
        public static byte[] GetBytesMSBFirst(ulong value, int count) //Works for both int and uint as well
        {
            if (count > 8) throw new System.ApplicationException("Count is out of range.");
            var ret = new byte[count];
            var b = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                var i = count - 1;
                for (var j = 0; j < count; j++)
                    ret[j] = b[i - j];
            }
            else
            {
                // On a big-endian host the low-order bytes sit at the end of b, so copying starts
                // at index 8 - count.
                var i = 8 - count;
                for (var j = 0; j < count; j++)
                    ret[j] = b[j + i];
            }

            return ret;
        }

        /// <summary>
        /// Same byte selection and order as GetBytesMSBFirst, but the bytes are appended to the
        /// list instead of returned in a new array.
        /// </summary>
        public static void AddBytesToListBigEndian(List<byte> destination, ulong value, int count)
        {
            if (count > 8) throw new System.ApplicationException("Count is out of range.");
            var b = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                var i = count - 1;
                for (var j = 0; j < count; j++)
                    destination.Add(b[i - j]);
            }
            else
            {
                var i = 8 - count;
                for (var j = 0; j < count; j++)
                    destination.Add(b[j + i]);
            }
        }

        public static ulong ToUInt64BigEndian(byte[] value, int startIndex, int length)
        {
            ulong retVal = 0;
            ulong factor = 1;
            // factor starts at 256^(length-1) and drops by one byte each step. Example: {0x01,
            // 0x02} with length 2 gives 1*256 + 2*1 = 258. A length of 0 skips the loop and
            // returns 0.
            factor <<= 8 * (length - 1);

            for (var pos = 0; pos < length; pos++)
            {
                retVal += value[pos + startIndex] * factor;
                factor >>= 8;
            }

            return retVal;
        }

        /// <summary>
        /// Converts in 'big endian' or 'little endian' order, depending on the isBigEndian parameter, regardless of
        /// machine-dependent byte-ordering.
        /// </summary>
        public static ulong ToUInt64(byte[] value, int startIndex, int length, bool isBigEndian)
        {
            // Only lengths 1, 2, 4 and 8 are accepted, and any other length throws. Length 1 reads
            // one byte, so byte order does not matter there.
            return length switch
            {
                1 => value[startIndex],
                2 => BitConverter.ToUInt16(Endianify(value, startIndex, length, isBigEndian)),
                4 => BitConverter.ToUInt32(Endianify(value, startIndex, length, isBigEndian)),
                8 => BitConverter.ToUInt64(Endianify(value, startIndex, length, isBigEndian)),
                _ => throw new InvalidOperationException(String.Format("Invalid integer length: {0}", length))
            };
        }

        // Convert a signed integer value
        public static long ToInt64(byte[] value, int startIndex, int length, bool isBigEndian)
        {
            return length switch
            {
                1 => (sbyte)value[startIndex],
                2 => BitConverter.ToInt16(Endianify(value, startIndex, length, isBigEndian)),
                4 => BitConverter.ToInt32(Endianify(value, startIndex, length, isBigEndian)),
                8 => BitConverter.ToInt64(Endianify(value, startIndex, length, isBigEndian)),
                _ => throw new InvalidOperationException(String.Format("Invalid integer length: {0}", length))
            };
        }

        // Handles big endian to little endian conversion when necessary.
        // Abstraction for handling the BitConverter class's static methods.
        // If the host machine is little endian, then UInt32 and UInt64
        // will overflow if the bytes are not reversed first
        private static byte[] Endianify(byte[] source, int startIndex, int length, bool isBigEndian)
        {
            // Copies the slice so that the caller's array is never reordered. It reverses the copy
            // only when the host order differs from the requested one. Example: big-endian {0x00,
            // 0x01} on a little-endian host becomes {0x01, 0x00}, which BitConverter reads as 1.
            var dest = new byte[length];
            Array.Copy(source, startIndex, dest, 0, length);

            if (BitConverter.IsLittleEndian == isBigEndian) // One way or the other, the bytes *are* backwards
            {
                Array.Reverse(dest);
            }
            return dest;
        }

        public static uint RotateRight(this uint value, int count)
        {
            // C# masks uint shift counts to five bits, so a count of 0 turns the left shift into a
            // shift of 0 and returns the value unchanged. Example: 0x00000001 rotated by 1 gives
            // 0x80000000.
            return (value >> count) | (value << (32 - count));
        }
    }
}
