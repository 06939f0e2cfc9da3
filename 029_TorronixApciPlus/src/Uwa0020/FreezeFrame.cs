/*
 * Snapshot packed into twelve bytes: an eight-byte time followed by four single bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct FreezeFrame
{
   public UwaDateTime time;
   public byte temp;
   public byte wlanSignalStr;
   public byte reserved1;
   public byte reserved2;
}
