/*
 * Complete admin configuration marshalled as one packed block. It keeps separate TCP/IP and radio
 * settings for ad hoc and infrastructure modes, alongside security and RS-232 settings.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaAdminSetup
{
    public uint structVersion;
    public UwaWLanMode WLanMode;
    public UwaTcpIp tcpipConfigAdhoc;
    public UwaTcpIp tcpipConfigInfra;
    public Uwa80211Radio radioConfigAdhoc;
    public Uwa80211Radio radioConfigInfra;
    public UwaSecurity securityConfig;
    public UwaRs232 rs232Config;
    /// <summary>
    /// The four strings are inline fixed-width buffers of 32, 32, 16 and 16 characters; longer
    /// values are truncated when marshalled.
    /// </summary>
    [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 )]
    public string userName;
    [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 )]
    public string password;
    [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
    public string clientId;
    [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
    public string nickName;
}
