/*
 * Describes a J1587 connection by connection mode, internet connectivity and a high-speed support
 * flag.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class J1587ConnectionInformation : ValueObjectBase<J1587ConnectionInformation, IJ1587ConnectionInformation, IConnectionInformation>, IJ1587ConnectionInformation
{
    public IProtocol Protocol { get; set; } = new J1587Protocol();

    public ProtocolType ProtocolType => ProtocolType.J1587;

    /// <summary>
    /// The name is always "J1587", so all instances share it whatever their mode or flags.
    /// </summary>
    public string Name => $"{ProtocolType}";

    public IConnectionMode ConnectionMode { get; set; }

    public InternetConnectivityType InternetConnectivity { get; set; }

    public bool IsHighSpeedSupported { get; set; }
}
