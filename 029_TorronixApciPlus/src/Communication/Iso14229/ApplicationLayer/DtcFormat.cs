/*
 * Selects the DTC format standard, numbered 0 to 4.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public enum DtcFormat
    {
        Iso15031_6 = 0,
        Iso14229_1 = 1,
        SaeJ1939_73 = 2,
        Iso11992_4 = 3,
        SAE_J2012_4 = 4
    }
}
