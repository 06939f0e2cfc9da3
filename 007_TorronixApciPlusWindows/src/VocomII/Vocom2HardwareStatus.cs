/*
 * Reads key and vehicle power state from raw hardware status bytes: IsKeyOn tests bit 0x20 and
 * VehiclePower tests bit 0x40 of the low byte of the first status entry.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Windows.VocomII
{
    internal class Vocom2HardwareStatus : Rp1210HardwareStatusBase, IHardwareStatusWithKeyOn, IHardwareStatusVehiclePower
    {
        public Vocom2HardwareStatus(byte[] data)
            : base(data)
        {
        }

        public bool IsKeyOn => (this[0].LowByte & 0x20) == 0x20;
        public bool VehiclePower => (this[0].LowByte & 0x40) == 0x40;      
    }
}
