/*
 * Broadcast addresses: 0xFF fits one CAN byte, while 0xefff needs two bytes.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public static class BroadcastAddresses
{
    public const ushort Can = 0xFF;
    public const ushort Doip = 0xefff;
}
