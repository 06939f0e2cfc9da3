/*
 * Describes a J1939 connection by speed, channel, connection mode, internet connectivity and
 * optional vendor ISO 15765 CAN information.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class J1939ConnectionInformation : ValueObjectBase<J1939ConnectionInformation, IJ1939ConnectionInformation, IConnectionInformation>, IJ1939ConnectionInformation
{
    public uint Speed { get; set; }

    public uint Channel { get; set; }

    public IProtocol Protocol { get; set; } = new J1939Protocol();

    public ProtocolType ProtocolType => ProtocolType.J1939;

    /// <summary>
    /// For example, channel 2 at speed 250000 gives "J1939_2_250000"; the vendor information does
    /// not affect the name.
    /// </summary>
    public string Name => $"{ProtocolType}_{Channel}_{Speed}";

    public IConnectionMode ConnectionMode { get; set; }

    public IIso15765CanConnectionInformation VendorConnectionInformation { get; set; }

    public InternetConnectivityType InternetConnectivity { get; set; }
}
