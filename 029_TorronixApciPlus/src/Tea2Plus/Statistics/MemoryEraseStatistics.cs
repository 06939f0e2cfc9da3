/*
 * Timing of one memory erase, identified by memory identifier, address and size; only Ticks can be
 * set again within the assembly.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class MemoryEraseStatistics
{
    internal MemoryEraseStatistics(byte memoryIdentifier, uint address, uint size, long ticks)
    {
        MemoryIdentifier = memoryIdentifier;
        Address = address;
        Size = size;
        Ticks = ticks;
    }
    public long Ticks { get; internal set; }
    public byte MemoryIdentifier { get; private set; }
    public uint Address { get; private set; }
    public uint Size { get; private set; }
}
