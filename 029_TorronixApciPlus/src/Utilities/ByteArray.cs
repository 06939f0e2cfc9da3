/*
 * Holds a byte array together with a per-byte format string, a delimiter and a length limit, and
 * builds the text only when ToString is called. The static Format overloads do the same formatting
 * directly. Equality and hashing use the length limit and the bytes within it, never the format or
 * delimiter.
 */
using System;
using System.Text;

namespace Torronix.ApciPlus.Utilities
{
    public class ByteArray
    {
        private const string DefaultFormat = "{0}";
        private const string DefaultDelimiter = " ";

        private readonly string format;
        private readonly string delimiter;
        private readonly byte[] bytes;
        private readonly int length;

        public ByteArray(byte[] bytes)
        {
            format = DefaultFormat;
            delimiter = DefaultDelimiter;
            this.bytes = bytes;
            // int.MaxValue as the limit means every byte is printed.
            length = int.MaxValue;
        }

        public ByteArray(byte[] bytes, int length)
        {
            format = DefaultFormat;
            delimiter = DefaultDelimiter;
            this.bytes = bytes;
            this.length = length;
        }

        public ByteArray(string format, byte[] bytes)
        {
            this.format = format;
            delimiter = DefaultDelimiter;
            this.bytes = bytes;
            length = int.MaxValue;
        }

        public ByteArray(string format, byte[] bytes, int length)
        {
            this.format = format;
            delimiter = DefaultDelimiter;
            this.bytes = bytes;
            this.length = length;
        }

        public ByteArray(string format, string delimiter, byte[] bytes)
        {
            this.format = format;
            this.delimiter = delimiter;
            this.bytes = bytes;
            length = int.MaxValue;
        }

        public ByteArray(string format, string delimiter, byte[] bytes, int length)
        {
            this.format = format;
            this.delimiter = delimiter;
            this.bytes = bytes;
            this.length = length;
        }

        public override string ToString()
        {
            return Format(format, delimiter, bytes, length);
        }

        public static string Format(string format, byte[] bytes)
        {
            return Format(format, bytes, int.MaxValue);
        }

        public static string Format(string format, byte[] bytes, int length)
        {
            return Format(format, " ", bytes, length);
        }

        /// <summary>
        /// The limit is checked after a byte is appended, so at least one byte is printed even when
        /// length is 0 or negative. Example: {1, 2, 3} with length 2 and format "{0}" gives "1 2".
        /// </summary>
        public static string Format(string format, string delimiter, byte[] bytes, int length)
        {
            var sb = new StringBuilder();
            var counter = 0;
            foreach (var b in bytes)
            {
                if (counter++ > 0) sb.Append(delimiter);
                sb.AppendFormat(format, b);
                if (counter >= length) break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same loop as above, with each byte as plain decimal text separated by a single space.
        /// </summary>
        public static string Format(byte[] bytes, int length)
        {
            var sb = new StringBuilder();
            var counter = 0;
            foreach (var b in bytes)
            {
                if (counter++ > 0) sb.Append(" ");
                sb.Append(b.ToString());
                if (counter >= length) break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// The limits must match exactly. Then the first min(length, bytes.Length) bytes are
        /// compared. Example: a 5-byte and a 3-byte array, both limited to 3 and sharing their
        /// first three bytes, are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not ByteArray other) return false;
            if (length != other.length) return false;
            var count = Math.Min(length, bytes.Length);
            if (count != Math.Min(other.length, other.bytes.Length)) return false;
            for (var i = 0; i < count; i++)
                if (bytes[i] != other.bytes[i]) return false;
            return true;
        }

        public override int GetHashCode()
        {
            // The hash covers the length limit and the compared bytes, matching Equals.
            var hash = length;
            var count = Math.Min(length, bytes.Length);
            for (var i = 0; i < count; i++)
                hash = unchecked(hash * 31 + bytes[i]);
            return hash;
        }
    }
}
