/*
 * Packed device information filled by AdminGetInfo. After the struct version come the boot and
 * application versions, hardware version and serial number, the external and internal USB
 * settings, and the SD card details.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaInfo
{
    public uint structVersion;
    public uint productId;
    public UwaSwVersion bootVersion;
    public UwaSwVersion appVersion;
    public uint hwVersion;
    public UwaHwSerialNo serialNo;
    public UwaUsb usbConfigExtern;
    public UwaUsb usbConfigIntern;
    public ByteArray16 SdCardIdentification;
    public uint SdCardSize;
}
