using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// UWA0020 specific 802.11 infra settings
/// </summary>
public class InfraWLanAdminSetup : WLanAdminSetup
{
    /// <summary>
    /// All properties read and write parent.uwaAdminSetup directly. The infra, security and
    /// credential sections are edited in place.
    /// </summary>
    internal InfraWLanAdminSetup(UwaInformationSetup parent) : base(parent)
    {
    }

    /// <summary>
    /// Gets or sets the default gateway.
    /// </summary>
    /// <value>The default gateway.</value>
    public override IPAddress DefaultGateway
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigInfra.ipRouter.bytes); }
        set { parent.uwaAdminSetup.tcpipConfigInfra.ipRouter = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary>
    /// Gets or sets the authentication method.
    /// </summary>
    /// <value>The authentication method.</value>
    public UwaWlanAuth AuthenticationMethod
    {
        get { return parent.uwaAdminSetup.securityConfig.authMethod; }
        set { parent.uwaAdminSetup.securityConfig.authMethod = value; }
    }

    /// <summary>
    /// Gets or sets the encryption method.
    /// </summary>
    /// <value>The encryption method.</value>
    public UwaWlanEncr EncryptionMethod
    {
        get { return parent.uwaAdminSetup.securityConfig.encrMethod; }
        set { parent.uwaAdminSetup.securityConfig.encrMethod = value; }
    }

    /// <summary>
    /// Sets the WEP key.
    /// </summary>
    /// <param name="wepKey">The WEP key.</param>
    /// <param name="index">The index.</param>
    public void SetWepKey(byte[] wepKey, int index)
    {
        // Index 0 to 3 selects wepKey1 to wepKey4. The key is copied into the existing buffer. A
        // longer key makes CopyTo throw, and a shorter key leaves the old tail bytes in place.
        switch (index)
        {
            case 0:
                wepKey.CopyTo(parent.uwaAdminSetup.securityConfig.wepKey1, 0);
                break;
            case 1:
                wepKey.CopyTo(parent.uwaAdminSetup.securityConfig.wepKey2, 0);
                break;
            case 2:
                wepKey.CopyTo(parent.uwaAdminSetup.securityConfig.wepKey3, 0);
                break;
            case 3:
                wepKey.CopyTo(parent.uwaAdminSetup.securityConfig.wepKey4, 0);
                break;
            default:
                throw new IndexOutOfRangeException("Index must be a number between 0-3.");
        }
    }

    /// <summary>
    /// Gets the WEP key for a given index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public byte[] GetWepKey(int index)
    {
        // This returns the stored array itself, not a copy, so edits by the caller change the
        // setup.
        switch (index)
        {
            case 0:
                return parent.uwaAdminSetup.securityConfig.wepKey1;
            case 1:
                return parent.uwaAdminSetup.securityConfig.wepKey2;
            case 2:
                return parent.uwaAdminSetup.securityConfig.wepKey3;
            case 3:
                return parent.uwaAdminSetup.securityConfig.wepKey4;
            default:
                throw new IndexOutOfRangeException("Index must be a number between 0-3.");
        }
    }

    /// <summary>
    /// Gets the use WEP key of index. This is deprecated and not used by 250X
    /// </summary>
    /// <value>The use WEP key of index.</value>
    public byte UseWepKeyOfIndex
    {
        get { return parent.uwaAdminSetup.securityConfig.useWEPKeyIndex; }
    }

    /// <summary>
    /// Gets or sets the length of the WEP key 0=WEP64 and 1=WEP128.
    /// </summary>
    /// <value>The length of the WEP key.</value>
    public byte WepKeyLength
    {
        // 0 means WEP64 and 1 means WEP128. Other values are stored unchecked.
        get { return parent.uwaAdminSetup.securityConfig.keyLength; }
        set { parent.uwaAdminSetup.securityConfig.keyLength = value; }
    }

    /// <summary>
    /// Gets or sets the pre share key. This is only for the Infra setup for 802.11
    /// </summary>
    /// <value>The pre share key.</value>
    public string PreShareKey
    {
        get { return parent.uwaAdminSetup.securityConfig.WPAPassPhrase; }
        set { parent.uwaAdminSetup.securityConfig.WPAPassPhrase = value; }
    }

    /// <summary>
    /// Gets or sets the auth user.
    /// </summary>
    /// <value>The auth user.</value>
    public string AuthUser
    {
        get { return parent.uwaAdminSetup.userName; }
        set { parent.uwaAdminSetup.userName = value; }
    }

    /// <summary>
    /// Gets or sets the auth pass.
    /// </summary>
    /// <value>The auth pass.</value>
    public string AuthPass
    {
        get { return parent.uwaAdminSetup.password; }
        set { parent.uwaAdminSetup.password = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [use key for certificate].
    /// </summary>
    /// <value><c>true</c> if [use key for certificate]; otherwise, <c>false</c>.</value>
    public bool UseKeyForCertificat
    {
        // Any non-zero byte reads as true, and the setter writes only 1 or 0.
        get { return parent.uwaAdminSetup.securityConfig.UsePassPhraseForCert != 0; }
        set { parent.uwaAdminSetup.securityConfig.UsePassPhraseForCert = (byte)(value ? 1 : 0); }
    }

    /// <summary>
    /// Gets or sets the certificat key.
    /// </summary>
    /// <value>The certificat key.</value>
    public string CertificatKey
    {
        get { return parent.uwaAdminSetup.securityConfig.CertificatePassPhrase; }
        set { parent.uwaAdminSetup.securityConfig.CertificatePassPhrase = value; }
    }

    /// <summary>
    /// Gets or sets the certificate.
    /// </summary>
    /// <value>The certificate.</value>
    public X509Certificate Certificate
    {
        get
        {
            // A buffer of all zeros counts as no certificate, so the getter returns null.
            if (parent.uwaAdminSetup.securityConfig.certificate.bytes.Any(b => b != 0))
            {
                if (!UseKeyForCertificat)
                {
                    return new X509Certificate(parent.uwaAdminSetup.securityConfig.certificate.bytes);
                }
                // CertificatKey is passed as the password for reading the stored blob.
                return new X509Certificate(parent.uwaAdminSetup.securityConfig.certificate.bytes, CertificatKey);
            }
            return null;
        }
        set
        {
            // A fresh zeroed buffer clears bytes left by a longer earlier certificate. Raw data
            // over 2048 bytes makes CopyTo throw before any field changes. Null clears the buffer,
            // so the getter then returns null.
            var bytes = new byte[2048];
            if (value != null)
            {
                var cert = value.GetRawCertData();
                cert.CopyTo(bytes, 0);
                // At most 2048, so the ushort cast cannot lose bits.
                parent.uwaAdminSetup.securityConfig.certLength = (ushort)cert.Length;
            }
            else
            {
                parent.uwaAdminSetup.securityConfig.certLength = 0;
            }

            parent.uwaAdminSetup.securityConfig.certificate = new ByteArray2048 { bytes = bytes };
        }
    }

    /// <summary>
    /// Gets or sets the length of the certificate.
    /// </summary>
    /// <value>The length of the certificat.</value>
    public ushort CertificatLength
    {
        // The Certificate setter overwrites this, so set the length after the certificate if both
        // are set.
        get { return parent.uwaAdminSetup.securityConfig.certLength; }
        set { parent.uwaAdminSetup.securityConfig.certLength = value; }
    }

    /// <summary>
    /// Gets or sets the IP number.
    /// </summary>
    /// <value>The IP number.</value>
    public override IPAddress IpNumber
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigInfra.ipNumber.bytes); }
        set { parent.uwaAdminSetup.tcpipConfigInfra.ipNumber = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary>
    /// Gets or sets the subnet mask.
    /// </summary>
    /// <value>The subnet mask.</value>
    public override IPAddress NetMask
    {
        get { return new IPAddress(parent.uwaAdminSetup.tcpipConfigInfra.ipSubnetMask.bytes); }
        set { parent.uwaAdminSetup.tcpipConfigInfra.ipSubnetMask = new ByteArray4 { bytes = value.GetAddressBytes() }; }
    }

    /// <summary>
    /// Gets or sets the SSID name.
    /// </summary>
    /// <value>The SSID.</value>
    public override string Ssid
    {
        get { return parent.uwaAdminSetup.radioConfigInfra.ssid; }
        set { parent.uwaAdminSetup.radioConfigInfra.ssid = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [enable roaming].
    /// </summary>
    /// <value><c>true</c> if [enable roaming]; otherwise, <c>false</c>.</value>
    public bool EnableRoaming
    {
        // Roaming is bit 0x40 of WlanFlagsMsb. Clearing it with 0xBF keeps the other bits, so 0x48
        // becomes 0x08.
        get { return (parent.uwaAdminSetup.securityConfig.WlanFlagsMsb & 0x40) != 0; }
        set
        {
            if (value)
            {
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb =
                    (byte)(parent.uwaAdminSetup.securityConfig.WlanFlagsMsb | 0x40);
                // WlanFlagsChecksum depends on WlanFlagsMsb, so it is recomputed after every flag
                // change.
                SetCheckSum();
            }
            else
            {
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb =
                    (byte)(parent.uwaAdminSetup.securityConfig.WlanFlagsMsb & 0xBF);
                SetCheckSum();
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [enable CTS to self].
    /// </summary>
    /// <value><c>true</c> if [enable CTS to self]; otherwise, <c>false</c>.</value>
    public bool EnableCtsToSelf
    {
        // CTS-to-self is bit 0x08. The mask 0xF7 clears only that bit.
        get { return (parent.uwaAdminSetup.securityConfig.WlanFlagsMsb & 8) != 0; }
        set
        {
            if (value)
            {
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb =
                    (byte)(parent.uwaAdminSetup.securityConfig.WlanFlagsMsb | 8);
                SetCheckSum();
            }
            else
            {
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb =
                    (byte)(parent.uwaAdminSetup.securityConfig.WlanFlagsMsb & 0xF7);
                SetCheckSum();
            }
        }
    }

    private void SetCheckSum()
    {
        // The checksum is Msb XOR Lsb. For example, Msb 0x48 and Lsb 0x01 give 0x49.
        parent.uwaAdminSetup.securityConfig.WlanFlagsChecksum = (byte)(parent.uwaAdminSetup.securityConfig.WlanFlagsMsb ^
                                                                       parent.uwaAdminSetup.securityConfig
                                                                           .WlanFlagsLsb);
    }

    /// <summary>
    /// Gets or sets the threshold start.
    /// </summary>
    /// <value>The treshold start.</value>
    public sbyte TresholdStart
    {
        // These roaming values are signed bytes stored without range checks.
        get { return parent.uwaAdminSetup.tcpipConfigInfra.wlanThresHold; }
        set { parent.uwaAdminSetup.tcpipConfigInfra.wlanThresHold = value; }
    }

    /// <summary>
    /// Gets or sets the threshold stop.
    /// </summary>
    /// <value>The treshold stop.</value>
    public sbyte TresholdStop
    {
        get { return parent.uwaAdminSetup.tcpipConfigInfra.wlanScanLimit; }
        set { parent.uwaAdminSetup.tcpipConfigInfra.wlanScanLimit = value; }
    }

    /// <summary>
    /// Gets or sets the delta to roam.
    /// </summary>
    /// <value>The delta to roam.</value>
    public sbyte DeltaToRoam
    {
        get { return parent.uwaAdminSetup.tcpipConfigInfra.wlanrssidLimit; }
        set { parent.uwaAdminSetup.tcpipConfigInfra.wlanrssidLimit = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [enable broadcast] for quick connect. This value indicates if the the SSID is broadcasted (UWA 250x and later).
    /// </summary>
    /// <value><c>true</c> if [enable roaming]; otherwise, <c>false</c>.</value>
    public bool EnableBroadcast
    {
        // This bit is inverted: a set bit 0x20 means the SSID is not broadcast.
        get { return (parent.uwaAdminSetup.securityConfig.WlanFlagsMsb & 0x20) == 0; }
        set
        {
            byte val = parent.uwaAdminSetup.securityConfig.WlanFlagsMsb;
            if (value)
            {
                // 0xDF clears only bit 0x20. For example, 0x68 becomes 0x48.
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb = (byte)(val & 0xDF);
            }
            else
            {
                parent.uwaAdminSetup.securityConfig.WlanFlagsMsb = (byte)(val | 0x20);
            }
            SetCheckSum();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [DHCP mode]. This function is not available in UWA 23XX, 24XX and 250X.
    /// </summary>
    /// <value><c>true</c> if [DHCP mode]; otherwise, <c>false</c>.</value>
    public bool DhcpMode
    {
        // This is the same tcpipConfigAdhoc.dhcpMode field as AdHocWLanAdminSetup.DhcpMode, so the
        // two properties always agree.
        get { return parent.uwaAdminSetup.tcpipConfigAdhoc.dhcpMode; }
        set { parent.uwaAdminSetup.tcpipConfigAdhoc.dhcpMode = value; }
    }
}
