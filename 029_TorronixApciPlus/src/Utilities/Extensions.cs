/*
 * Collection and text extension helpers. They wrap sequences as indexable or read-only dictionary
 * views, do culture-invariant case-insensitive string search, and convert between Latin-1 bytes
 * and strings, stopping at a zero terminator.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Utilities
{
    public static class Extensions
    {
        public static IIndexable<T> ToIndexable<T>(this IEnumerable<T> collection)
        {
            return new Indexable<T>(collection);
        }

        public static IReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) where TKey : notnull
        {
            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }

        internal static bool ContainsInvariantCultureIgnoreCase(this string str, String value)
        {
            return str.IndexOf(value, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Stops at the first zero byte, as with a C-style terminator; with no zero, the whole
        /// array is decoded. Example: {0x41, 0x42, 0x00, 0x43} gives "AB".
        /// </summary>
        internal static string ToLatin1String(this byte[] data)
        {
            int i;
            for (i = 0; i < data.Length; i++)
            {
                if (data[i] == 0)
                    break;
            }
            return Encoding.Latin1.GetString(data, 0, i);
        }

        internal static string ToLatin1String(this IEnumerable<byte> data)
        {
            return ToLatin1String(data.ToArray());
        }

        /// <summary>
        /// Copies the slice first, so the zero-terminator rule applies within the slice only.
        /// </summary>
        internal static string ToLatin1String(this byte[] data, int startIndex, int length)
        {
            byte[] buffer = new byte[length];
            Array.Copy(data, startIndex, buffer, 0, length);
            return ToLatin1String(buffer);
        }

        /// <summary>
        /// Each byte is converted to the char with the same code (0 to 255) and lowercased before
        /// comparing. Arrays of different lengths are never equal, and a null argument throws.
        /// </summary>
        internal static bool SequenceEqualIgnoreCase(this byte[] ba1, byte[] ba2)
        {
            if (ba1 is null || ba2 is null)
                throw new ArgumentNullException("One or both arguments are null");
            if (ba1.Length != ba2.Length)
                return false;
            return !ba1
                .Where((t, i) => Char.ToLower(Convert.ToChar(ba2[i])) != Char.ToLower(Convert.ToChar(t)))
                .Any();
        }

        internal static byte[] ToLatin1ByteArray(this StringBuilder sb)
        {
            return Encoding.Latin1.GetBytes(sb.ToString());
        }
    }
}
