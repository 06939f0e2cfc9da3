/*
 * Describes an ISO 15765 CAN connection: speed, channel, CAN ids, connection mode, internet
 * connectivity, a DoIP support flag and nested ISO 13400 connection information.
 */
using System.Collections.Generic;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class Iso15765CanConnectionInformation : ValueObjectBase<Iso15765CanConnectionInformation, IIso15765CanConnectionInformation, IIso15765ConnectionInformation, IConnectionInformation>, IIso15765CanConnectionInformation
{
    public IProtocol Protocol { get; set; } = new Iso15765Protocol();

    public uint Speed { get; set; }

    public uint Channel { get; set; }

    public IReadOnlyList<uint> CanIds { get; set; }

    public ProtocolType ProtocolType => ProtocolType.Iso15765;

    /// <summary>
    /// Name ignores CAN ids, mode and DoIP settings. For example, channel 1 at speed 500000 gives
    /// "Iso15765_1_500000".
    /// </summary>
    public string Name => $"{ProtocolType}_{Channel}_{Speed}";

    public IConnectionMode ConnectionMode { get; set; }

    public bool IsDoipSupported { get; set; }

    public InternetConnectivityType InternetConnectivity { get; set; }

    public IIso13400ConnectionInformation Iso13400ConnectionInformation { get; set; }
}
