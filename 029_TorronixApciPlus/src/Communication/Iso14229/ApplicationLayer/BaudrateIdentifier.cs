/*
 * Baud rate identifier bytes: 0x01 to 0x05 are serial rates, 0x10 to 0x13 are CAN rates, and 0x14
 * to 0x15 are CAN FD rates.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public enum BaudrateIdentifier
    {
        PC9600 = 0x01,
        PC19200 = 0x02,
        PC38400 = 0x03,
        PC57600 = 0x04,
        PC115200 = 0x05,

        CAN125000 = 0x10,
        CAN250000 = 0x11,
        CAN500000 = 0x12,
        CAN1000000 = 0x13,

        CANFD1000000 = 0x14,
        CANFD2000000 = 0x15,
    }
}
