/*
 * RP1210 baud codes 0 to 7; BaudrateNotInRp1210 reuses 4 and 5, so keep the enum type together
 * with the number.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum Baudrate
    {
        Rp1210Baud9600 = 0,
        Rp1210Baud19200 = 1,
        Rp1210Baud38400 = 2,
        Rp1210Baud57600 = 3,        
        Rp1210Baud125K = 4,
        Rp1210Baud250K = 5,
        Rp1210Baud500K = 6,
        Rp1210Baud1000K = 7
    }
}
