/*
 * Frame kinds numbered 0 to 3, matching the order of the ISO 15765-2 PCI types.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    enum N_PCItype
    {
        SingleFrame,
        FirstFrame,
        ConsecutiveFrame,
        FlowControl
    }
}
