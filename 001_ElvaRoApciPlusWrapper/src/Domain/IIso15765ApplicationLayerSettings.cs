/*
 * ISO 15765 application layer options: switches for flow control and session handling, a maximum
 * number of simultaneous physical requests, and a pause in milliseconds.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765ApplicationLayerSettings
    {
        bool AutomaticFlowControl { get; }
        ushort SimultaneousPhysicalRequestsMax { get; }
        uint LinkControlTransmissionPauseMs { get; }
        bool AutomaticSessionHandling { get; }
    }
}
