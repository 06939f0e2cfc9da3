/*
 * Six fingerprint kinds, numbered 0 to 5 in declared order.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum FingerprintType
    {
        EEPROM,
        OnVehicleTest,
        OffVehicleTest,
        Calibration,
        Msw,
        Csw
    }
}
