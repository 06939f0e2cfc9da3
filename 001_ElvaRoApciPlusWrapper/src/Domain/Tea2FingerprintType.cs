/*
 * TEA2 fingerprint kinds; Eeprom is 0 and so the default.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum Tea2FingerprintType
    {
        Eeprom = 0,
        OnVehicleTest = 1,
        OffVehicleTest = 2,
        Calibration = 3,
    }
}
