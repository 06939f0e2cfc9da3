/*
 * Holds the block size, STmin and sent-to-device flag for one address pair in FlowControlHandler's
 * table.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;

internal class FlowControlItem
{
    public FlowControlItem() : this(0, 0)
    {
    }

    public FlowControlItem(byte blockSize, byte separationTimeMin)
    {
        BlockSize = blockSize;
        SeparationTimeMin = separationTimeMin;
        IsActivated = false;
    }

    public byte BlockSize { get; set; }
    public byte SeparationTimeMin { get; set; }
    public bool IsActivated { get; set; }
}
