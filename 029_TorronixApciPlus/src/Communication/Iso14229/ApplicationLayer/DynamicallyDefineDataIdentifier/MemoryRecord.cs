namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    /// <summary>
    /// One source of a define-by-memory-address request: the memory identifier sits above the
    /// 32-bit address, so identifier 0x02 and address 0x1000 give 0x0200001000.
    /// </summary>
    public class MemoryRecord
    {
        public MemoryRecord(byte memoryIdentifier, uint address, uint size)
        {
            MemoryIdentifier = memoryIdentifier;
            Address = address;
            Size = size;
        }

        public byte MemoryIdentifier { get; }

        public uint Address { get; }

        public uint Size { get; }

        internal ulong MemoryAddress => Address | ((ulong)MemoryIdentifier << 32);
    }
}
