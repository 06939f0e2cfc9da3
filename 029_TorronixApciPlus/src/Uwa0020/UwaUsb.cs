/*
 * Packed USB description: two ByteArray16 names, three 16-bit ids and two reserved bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaUsb
{
   public ByteArray16 devFriendlyName;
   public ByteArray16 manufacturer;
   public ushort vendorID;
   public ushort productID;
   public ushort deviceID;
   public byte reserved1;
   public byte reserved2;
}
