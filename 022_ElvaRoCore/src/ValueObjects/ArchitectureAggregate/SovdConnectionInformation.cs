/*
 * Describes an SOVD connection by chassis identifier, IP address and access URL, all three passed
 * to the constructor, plus a settable connection mode and internet connectivity.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class SovdConnectionInformation : ValueObjectBase<SovdConnectionInformation, ISovdConnectionInformation, IIso15765ConnectionInformation, IConnectionInformation>, ISovdConnectionInformation
{
    public SovdConnectionInformation(IChassisIdentifier chassisIdentifier, string ipAddress, string accessUrl)
    {
        ChassisIdentifier = chassisIdentifier;
        IpAddress = ipAddress;
        AccessUrl = accessUrl;
    }

    public IChassisIdentifier ChassisIdentifier { get; set; }

    public string IpAddress { get; set; }

    public string AccessUrl { get; set; }

    public ProtocolType ProtocolType => ProtocolType.Sovd;

    /// <summary>
    /// Each read creates a new SovdProtocol with null name and description, so two reads never
    /// return the same instance.
    /// </summary>
    public IProtocol Protocol => new SovdProtocol();

    public IConnectionMode ConnectionMode { get; set; }

    public InternetConnectivityType InternetConnectivity { get; set; }

    /// <summary>
    /// The name depends only on the IP address, so two entries with the same address but different
    /// chassis share a name.
    /// </summary>
    public string Name => IpAddress.CleanUpAsActorName();
}
