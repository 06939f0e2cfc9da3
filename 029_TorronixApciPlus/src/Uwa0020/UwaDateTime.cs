/*
 * Wraps a single 64-bit time value, so the struct occupies exactly eight bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaDateTime
{
   public long time;
}
