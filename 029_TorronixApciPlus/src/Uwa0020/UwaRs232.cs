/*
 * Packed serial settings totalling 24 bytes: a 32-bit baud rate, four int-sized enums, a 16-bit
 * interval and two single bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaRs232
{
   public uint baudRate;
   public UwaRs232Stopbits noOfStopbit;
   public UwaRs232Parity parity;
   public UwaRs232FlowCtrl flowControl;
   public UwaRs232AckPhil ackPhilosophy;
   public ushort ackInterval;
   public byte noOfDatabits;
   public byte reserved1;
}
