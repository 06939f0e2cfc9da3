using System;
using System.Collections.ObjectModel;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    /// <summary>
    /// A fixed-length record of raw bytes as read from or written to the unit; derived classes
    /// name the fields that the bytes hold.
    /// </summary>
    public abstract class ByteData
    {
        private readonly byte[] bytes;

        protected ByteData(int length, byte[] data)
        {
            ArgumentNullException.ThrowIfNull(data);
            if (data.Length < length)
            {
                throw new ArgumentException($"Expected {length} bytes, got {data.Length}.", nameof(data));
            }

            bytes = new byte[length];
            Array.Copy(data, bytes, length);
        }

        public ReadOnlyCollection<byte> Bytes => Array.AsReadOnly(bytes);

        protected byte this[int index] => bytes[index];

        /// <summary>
        /// Two bytes read most significant first, as the other fields of these records.
        /// </summary>
        protected int Get2Bytes(int index) => (bytes[index] << 8) | bytes[index + 1];

        public override string ToString() => BitConverter.ToString(bytes);
    }
}
