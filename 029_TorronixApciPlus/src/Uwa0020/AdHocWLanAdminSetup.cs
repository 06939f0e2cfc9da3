using System.Net;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Uwa 0020 adhoc specific settings
/// </summary>
public class AdHocWLanAdminSetup : WLanAdminSetup
{
    /// <summary>
    /// Every property writes straight into the adhoc sections of parent.uwaAdminSetup. Nothing is
    /// cached here, so a read always shows the latest write.
    /// </summary>
    internal AdHocWLanAdminSetup(UwaInformationSetup parent) : base(parent)
    {
    }

    /// <summary>
    /// Gets or sets the channel.
    /// </summary>
    /// <value>The channel.</value>
    public byte Channel
    {
        // The channel is stored in the freq field as given, with no range check.
        get { return parent.uwaAdminSetup.radioConfigAdhoc.freq; }
        set { parent.uwaAdminSetup.radioConfigAdhoc.freq = value; }
    }

    /// <summary>
    /// Gets or sets the IP number.
    /// </summary>
    /// <value>The IP number.</value>
    public override IPAddress IpNumber
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigAdhoc.ipNumber.bytes); }
        // An IPv4 address gives the four bytes that ByteArray4 holds. A null value throws before
        // the field is changed.
        set { parent.uwaAdminSetup.tcpipConfigAdhoc.ipNumber = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary>
    /// Gets or sets the net mask.
    /// </summary>
    /// <value>The net mask.</value>
    public override IPAddress NetMask
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigAdhoc.ipSubnetMask.bytes); }
        set { parent.uwaAdminSetup.tcpipConfigAdhoc.ipSubnetMask = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary>
    /// Gets or sets the SSID.
    /// </summary>
    /// <value>The SSID.</value>
    public override string Ssid
    {
        get { return parent.uwaAdminSetup.radioConfigAdhoc.ssid; }
        set { parent.uwaAdminSetup.radioConfigAdhoc.ssid = value; }
    }

    /// <summary>
    /// Gets or sets the default gateway.
    /// </summary>
    /// <value>The default gateway.</value>
    public override IPAddress DefaultGateway
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigAdhoc.ipRouter.bytes); }
        set { parent.uwaAdminSetup.tcpipConfigAdhoc.ipRouter = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary> Gets or sets a value indicating whether [DHCP mode]. Cannot be used by 23xx, 24xx and 250x.
    /// </summary>
    /// <value><c>true</c> if [DHCP mode]; otherwise, <c>false</c>.</value>
    public bool DhcpMode
    {
        // The same dhcpMode field is also exposed through InfraWLanAdminSetup.DhcpMode.
        get { return parent.uwaAdminSetup.tcpipConfigAdhoc.dhcpMode; }
        set { parent.uwaAdminSetup.tcpipConfigAdhoc.dhcpMode = value; }
    }
}
