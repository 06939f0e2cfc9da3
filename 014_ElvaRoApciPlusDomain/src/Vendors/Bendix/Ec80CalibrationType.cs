/*
 * Byte calibration types, whose only named value is ImmediateCalibration.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix;

public enum Ec80CalibrationType : byte
{
    ImmediateCalibration = 0x0F
}
