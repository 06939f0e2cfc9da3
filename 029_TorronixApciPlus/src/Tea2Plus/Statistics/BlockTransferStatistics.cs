/*
 * Timing and transfer counts for one downloaded memory block, identified by memory identifier,
 * address and size. The service and resend counts are read from the held TransferDataItems on each
 * access rather than copied when the object is built.
 */
using Torronix.ApciPlus.Tea2Plus.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class BlockTransferStatistics
{
    private readonly TransferDataItems transferDatas;

    internal BlockTransferStatistics(long ticks, TransferDataItems transferDatas, byte memoryIdentifier, uint address, uint size)
    {
        TotalTicks = ticks;
        this.transferDatas = transferDatas;
        MemoryIdentifier = memoryIdentifier;
        Address = address;
        Size = size;
    }

    public byte MemoryIdentifier { get; private set; }

    public uint Address { get; private set; }

    public uint Size { get; private set; }

    public long TransferDataServiceCount
    {
        get { return transferDatas.ServiceCount; }
    }

    public long TransferDataServiceResendCount
    {
        get { return transferDatas.ServiceResendCount; }
    }

    public long TotalTicks { get; private set; }
}
