using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// Address in a control unit's memory. On the bus it is sent as one memory identifier byte
    /// followed by AddressByteLength address bytes; the area only groups ranges.
    /// </summary>
    [Serializable]
    public sealed class Tea2PlusMemoryAddress : IMemoryAddress, IEquatable<Tea2PlusMemoryAddress>
    {
        public const int AddressByteLength = 4;

        public Tea2PlusMemoryAddress(byte memoryIdentifier, byte areaId, uint address)
        {
            MemoryIdentifier = memoryIdentifier;
            AreaId = areaId;
            Address = address;
        }

        public byte MemoryIdentifier { get; }
        public byte AreaId { get; }
        public uint Address { get; }

        /// <summary>
        /// Memory identifier in the byte above the address bytes.
        /// </summary>
        public ulong ToULong()
        {
            return ((ulong)MemoryIdentifier << (8 * AddressByteLength)) | Address;
        }

        public bool Equals(Tea2PlusMemoryAddress? other)
        {
            return other is not null && MemoryIdentifier == other.MemoryIdentifier && AreaId == other.AreaId && Address == other.Address;
        }

        public override bool Equals(object? obj) => Equals(obj as Tea2PlusMemoryAddress);

        public override int GetHashCode() => HashCode.Combine(MemoryIdentifier, AreaId, Address);

        public override string ToString() => Address.ToString();
    }
}
