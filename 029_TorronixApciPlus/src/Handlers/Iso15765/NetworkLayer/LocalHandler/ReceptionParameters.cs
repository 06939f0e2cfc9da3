
/*
 * Block size and separation time for flow-control frames sent while receiving; both default to 0.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

public struct ReceptionParameters
{
    public static ReceptionParameters Default { get; internal set; } = new ReceptionParameters()
    {
        BlockSize = 0,
        SeparationTime = 0x00
    };
    public byte BlockSize;
    public byte SeparationTime;
}
