/*
 * Packed TCP/IP settings: three ByteArray4 addresses followed by four single bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1)]
public struct UwaTcpIp
{
    public ByteArray4 ipNumber;
    public ByteArray4 ipSubnetMask;
    public ByteArray4 ipRouter;
    /// <summary>
    /// U1 makes the bool one byte instead of the default four-byte BOOL, keeping the later fields
    /// at their packed offsets.
    /// </summary>
    [MarshalAs( UnmanagedType.U1 )]
    public bool dhcpMode;
    public sbyte wlanThresHold;
    public sbyte wlanScanLimit;
    public sbyte wlanrssidLimit;
}
