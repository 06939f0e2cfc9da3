/*
 * Holds the statistics of one TransferData block, filled by TransferDataTask.Statistics.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TransferDataItem
{
    public byte BlockSequenceCounter = 0;
    public ushort Size = 0;
    public long TickCount = 0;
    public long NumberOfResends = 0;
}
