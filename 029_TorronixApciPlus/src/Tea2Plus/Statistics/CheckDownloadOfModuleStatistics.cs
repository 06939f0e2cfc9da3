/*
 * Read-only timing result for the download check of one module, identified by memory identifier,
 * address and size.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class CheckDownloadOfModuleStatistics
{
    internal CheckDownloadOfModuleStatistics(byte memoryIdentifier, uint address, uint size, long ticks)
    {
        MemoryIdentifier = memoryIdentifier;
        Address = address;
        Size = size;
        Ticks = ticks;
    }

    public byte MemoryIdentifier { get; private set; }
    public uint Address { get; private set; }
    public uint Size { get; private set; }
    public long Ticks { get; private set; }
}
