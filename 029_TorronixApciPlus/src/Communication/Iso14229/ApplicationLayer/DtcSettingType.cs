/*
 * DTC setting values, where 0x01 means on and 0x02 means off.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public enum DTCSettingType
    {
        On = 0x01,
        Off = 0x02,
    }
}
