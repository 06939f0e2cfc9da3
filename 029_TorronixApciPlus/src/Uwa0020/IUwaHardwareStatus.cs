/*
 * Extends IRp1210HardwareStatus with a hardware device and a vehicle power flag.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Uwa0020;

public interface IUwaHardwareStatus : IRp1210HardwareStatus
{
    UwaHardwareDevice HardwareDevice { get; }
    bool VehiclePower { get; }
}
