/*
 * One fault record laid out without padding. Id and state are four-byte ints, followed by three
 * counter bytes, a reserved byte, and then the first and last freeze frames.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct FaultData
{
   public DtcId id;
   public DtcState state;
   public byte activeCount;
   public byte minPendingCount;
   public byte pendingCounter;
   public byte reserved;
   public FreezeFrame first;
   public FreezeFrame last;
}
