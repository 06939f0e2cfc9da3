/*
 * Packed status snapshot filled by AdminReadStatus. With Pack = 1 nothing is padded automatically,
 * so padBytes is the only gap, and removing it would shift every later field by two bytes.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaStatus
{
   public uint structVersion;
   public UwaRs232Status rs232Status;
   public UwaWLanMode wlanMode;
   public ushort wlanDataRate;
   public ushort wlanSignalStrength;
   public ushort uwaCpuFrequency;
   public ushort padBytes;
   public sbyte UwaTemperature;
   public byte uwaCpuVoltage;
   public byte wlanConnected;
   public byte faultsDetected;
}
