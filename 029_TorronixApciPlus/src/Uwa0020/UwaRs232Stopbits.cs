/*
 * Stop-bit settings numbered 0 to 2; the default is RS232_STOPBITS_1.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaRs232Stopbits
{
    RS232_STOPBITS_1 = 0,
    RS232_STOPBITS_15 = 1,
    RS232_STOPBITS_2 = 2
}
