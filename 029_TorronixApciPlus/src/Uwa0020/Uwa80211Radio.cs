/*
 * Packed radio settings. The SSID marshals as a fixed 32-character inline buffer, so longer
 * strings are truncated.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct Uwa80211Radio
{
    public UwaNodeType nodeType;
    [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 )]
    public string ssid;
    public ByteArray6 macAdress;
    public byte freq;
    public byte reserved1;
}
