/*
 * DontCare is 0 and 19200 is 3, unlike Baudrate's value of 1 for 19200, so the two enums cannot be
 * cast into each other.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum ProgrammingBusSpeed
    {
        DontCare,

        APCI_BAUDRATE_9600,

        APCI_BAUDRATE_14400,
        APCI_BAUDRATE_19200,

        APCI_BAUDRATE_38400,

        APCI_BAUDRATE_57600,

        APCI_BAUDRATE_115200,
    }
}
