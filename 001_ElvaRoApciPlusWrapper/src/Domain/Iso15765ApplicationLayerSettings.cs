/*
 * Application-layer options for ISO 15765: switches for automatic flow control and session
 * handling, a cap on simultaneous physical requests and a transmission pause in milliseconds.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765ApplicationLayerSettings : IIso15765ApplicationLayerSettings
{
    public bool AutomaticFlowControl { get; set; }

    public ushort SimultaneousPhysicalRequestsMax { get; set; }

    public uint LinkControlTransmissionPauseMs { get; set; }

    public bool AutomaticSessionHandling { get; set; }
}
