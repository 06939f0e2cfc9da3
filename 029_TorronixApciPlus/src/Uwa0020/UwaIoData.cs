/*
 * Four I/O bytes; without StructLayout, the default sequential layout still applies.
 */
namespace Torronix.ApciPlus.Uwa0020;

public struct UwaIoData
{
   public byte DigInOutMode;
   public byte DigInOutState;
   public byte DigInOutMask;
   public byte AnaInMode;
}
