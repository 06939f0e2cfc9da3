using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities.Memory
{
    /// <summary>
    /// Bookkeeping of a control unit's EepM buffer, which holds flash writes until a key-off reset
    /// empties it. Data goes in blocks of at most BlockDataSize bytes, each with BlockMetadataSize
    /// bytes of metadata (4096 bytes per full block). Off unless the host enables it and sets the
    /// buffer size.
    /// </summary>
    public class EepmBuffer
    {
        public const uint BlockDataSize = 4093;
        public const uint BlockMetadataSize = 3;

        public static bool Enabled { get; set; }

        /// <summary>
        /// Size of an empty buffer in bytes, metadata included.
        /// </summary>
        public static uint BufferSize { get; set; }

        public EepmBuffer()
        {
            Limit = BufferSize;
        }

        public uint Limit { get; }

        public uint Used { get; private set; }

        public uint Unused => Limit > Used ? Limit - Used : 0;

        /// <summary>
        /// Buffer bytes that dataSize bytes of data take, with the metadata of every block begun.
        /// </summary>
        public uint CalculateBufferSize(uint dataSize)
        {
            ulong blocks = ((ulong)dataSize + BlockDataSize - 1) / BlockDataSize;
            return (uint)Math.Min(uint.MaxValue, dataSize + blocks * BlockMetadataSize);
        }

        public void Append(uint bufferSize)
        {
            Used += bufferSize;
        }
    }
}
