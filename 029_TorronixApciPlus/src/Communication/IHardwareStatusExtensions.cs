/*
 * Optional hardware status extras: vehicle power state, plus key-on state on top of RP1210
 * hardware status.
 */
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Communication
{
    public interface IHardwareStatusVehiclePower
    {
        bool VehiclePower { get; }
    }

    public interface IHardwareStatusWithKeyOn : IRp1210HardwareStatus
    {
        bool IsKeyOn { get; }
    }
}
