/*
 * Eight 32-bit counters in 32 bytes: device-side Tx/Rx packets and errors, then the same four for
 * the PC.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaRs232Status
{
   public uint uwaRs232TxPackets;
   public uint uwaRs232RxPackets;
   public uint uwaRs232TxErrors;
   public uint uwaRs232RxErrors;
   public uint pcRs232TxPackets;
   public uint pcRs232RxPackets;
   public uint pcRs232TxErrors;
   public uint pcRs232RxErrors;
}
