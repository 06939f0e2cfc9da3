/*
 * Base CAN identifier values, one per bus, with the low 16 bits clear.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public enum TorronixCanIdMask
{
    ExternalBus = 0x18DA_0000,
    InternalBus = 0x1F40_0000
}
