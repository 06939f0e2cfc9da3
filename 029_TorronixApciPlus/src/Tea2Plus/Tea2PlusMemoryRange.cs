using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// A Tea2Plus memory address with a size in bytes. A value: equal ranges (same identifier, area,
    /// address and size) are one key in the dictionaries of the memory tasks, and no range is
    /// written as null.
    /// </summary>
    [Serializable]
    public readonly struct Tea2PlusMemoryRange : IMemoryRange, IEquatable<Tea2PlusMemoryRange>
    {
        public const int SizeByteLength = 4;

        public Tea2PlusMemoryRange(byte memoryIdentifier, byte areaId, ulong address, uint size)
            : this(new Tea2PlusMemoryAddress(memoryIdentifier, areaId, checked((uint)address)), size)
        {
        }

        public Tea2PlusMemoryRange(Tea2PlusMemoryAddress address, uint size)
        {
            Tea2PlusMemoryAddress = address;
            Size = size;
        }

        public Tea2PlusMemoryAddress Tea2PlusMemoryAddress { get; }

        public IMemoryAddress MemoryAddress => Tea2PlusMemoryAddress;

        public uint Size { get; }

        private ulong End => (ulong)Tea2PlusMemoryAddress.Address + Size;

        public static Tea2PlusMemoryRange GetTea2PlusMemoryRange(IMemoryRange range)
        {
            return range is Tea2PlusMemoryRange tea2PlusRange
                ? tea2PlusRange
                : new Tea2PlusMemoryRange(range.MemoryAddress.MemoryIdentifier, range.MemoryAddress.AreaId, range.MemoryAddress.Address, range.Size);
        }

        /// <summary>
        /// Cuts the range into consecutive pieces of at most maxSize bytes.
        /// </summary>
        public IEnumerable<Tea2PlusMemoryRange> Split(uint maxSize)
        {
            uint offset = 0;
            do
            {
                uint size = Math.Min(maxSize, Size - offset);
                yield return new Tea2PlusMemoryRange(Tea2PlusMemoryAddress.MemoryIdentifier, Tea2PlusMemoryAddress.AreaId, Tea2PlusMemoryAddress.Address + offset, size);
                offset += size;
            }
            while (offset < Size);
        }

        /// <summary>
        /// The range from the lower start to the higher end of both ranges.
        /// </summary>
        public Tea2PlusMemoryRange Merge(Tea2PlusMemoryRange other)
        {
            uint start = Math.Min(Tea2PlusMemoryAddress.Address, other.Tea2PlusMemoryAddress.Address);
            ulong end = Math.Max(End, other.End);
            return new Tea2PlusMemoryRange(Tea2PlusMemoryAddress.MemoryIdentifier, Tea2PlusMemoryAddress.AreaId, start, checked((uint)(end - start)));
        }

        /// <summary>
        /// The bytes both ranges cover, or null when they lie in other memories or do not overlap.
        /// </summary>
        public Tea2PlusMemoryRange? Intersection(Tea2PlusMemoryRange other)
        {
            if (other.Tea2PlusMemoryAddress.MemoryIdentifier != Tea2PlusMemoryAddress.MemoryIdentifier)
                return null;
            uint start = Math.Max(Tea2PlusMemoryAddress.Address, other.Tea2PlusMemoryAddress.Address);
            ulong end = Math.Min(End, other.End);
            if (end <= start)
                return null;
            return new Tea2PlusMemoryRange(Tea2PlusMemoryAddress.MemoryIdentifier, Tea2PlusMemoryAddress.AreaId, start, (uint)(end - start));
        }

        /// <summary>
        /// True when the other range lies wholly inside this one.
        /// </summary>
        public bool Contains(Tea2PlusMemoryRange other)
        {
            return other.Tea2PlusMemoryAddress.MemoryIdentifier == Tea2PlusMemoryAddress.MemoryIdentifier
                && other.Tea2PlusMemoryAddress.Address >= Tea2PlusMemoryAddress.Address
                && other.End <= End;
        }

        public object Clone() => new Tea2PlusMemoryRange(Tea2PlusMemoryAddress, Size);

        public bool Equals(Tea2PlusMemoryRange other)
        {
            return Tea2PlusMemoryAddress.Equals(other.Tea2PlusMemoryAddress) && Size == other.Size;
        }

        public override bool Equals(object? obj) => obj is Tea2PlusMemoryRange other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Tea2PlusMemoryAddress, Size);

        public override string ToString() => string.Format("Address {0}. Size {1} byte(s).", Tea2PlusMemoryAddress, Size);
    }
}
