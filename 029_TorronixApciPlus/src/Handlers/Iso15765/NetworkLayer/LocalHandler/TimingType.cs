/*
 * Names which network-layer timer applies; None is the zero default.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    enum TimingType
    {
        None,
        TimingA,
        TimingB,
        TimingC
    }
}
