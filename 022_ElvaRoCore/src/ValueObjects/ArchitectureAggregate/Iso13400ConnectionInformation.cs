/*
 * Describes an ISO 13400 connection: Ethernet type, IP address, connection mode and internet
 * connectivity, with a new Iso13400Protocol by default.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

internal class Iso13400ConnectionInformation : ValueObjectBase<Iso13400ConnectionInformation, IIso13400ConnectionInformation, IIso15765ConnectionInformation, IConnectionInformation>, IIso13400ConnectionInformation
{
    public IProtocol Protocol { get; set; } = new Iso13400Protocol();

    public EthernetType Ethernet { get; set; }

    public ProtocolType ProtocolType => ProtocolType.Iso13400;

    /// <summary>
    /// With the default Iso13400Protocol, which does not override ToString, the middle segment is
    /// that class's full type name.
    /// </summary>
    public string Name => $"{ProtocolType}_{Protocol}_{Ethernet}";

    public IConnectionMode ConnectionMode { get; set; }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string IpAddress { get; set; } = string.Empty;

    public InternetConnectivityType InternetConnectivity { get; set; }
}
