/*
 * Tester addresses: 0xF2 fits one CAN byte, while DoIP uses 0x0ef2.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public static class TesterAddresses
{
    public const ushort Can = 0xF2;
    public const ushort Doip = 0x0ef2;
}
