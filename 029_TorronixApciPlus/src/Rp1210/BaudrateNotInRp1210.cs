/*
 * Extra baud rates whose values 4 and 5 clash with Baudrate members.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum BaudrateNotInRp1210
    {
        Baud115200 = 4,
        Baud14400 = 5
    }
}
