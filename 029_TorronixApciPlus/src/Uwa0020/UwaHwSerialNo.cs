/*
 * Packed serial number: a date, a 16-bit number, a revision byte and a reserved byte.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaHwSerialNo
{
   public UwaDate date;
   public ushort num;
   public byte revision;
   public byte reserved2;
}
