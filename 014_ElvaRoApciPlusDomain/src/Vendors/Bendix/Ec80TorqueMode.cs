/*
 * Byte torque modes, where 0 is TorqueSpeedLimitMode and 1 is TorqueMode.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix;

public enum Ec80TorqueMode : byte
{
    TorqueSpeedLimitMode = 0,
    TorqueMode = 1
}
