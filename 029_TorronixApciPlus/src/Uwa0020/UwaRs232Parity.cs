/*
 * Five parity settings numbered 0 to 4, with none as the default.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaRs232Parity
{
    RS232_PARITY_NONE = 0,
    RS232_PARITY_EVEN = 1,
    RS232_PARITY_ODD = 2,
    RS232_PARITY_ONE = 3,
    RS232_PARITY_ZERO = 4
}
