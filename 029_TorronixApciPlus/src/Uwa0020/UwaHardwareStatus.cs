using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Uwa0020
{
    /// <summary>
    /// The RP1210 hardware status of the adapter together with its I/O pins and vehicle power.
    /// </summary>
    internal class UwaHardwareStatus : Rp1210HardwareStatusBase, IUwaHardwareStatus
    {
        /// <summary>
        /// Bit of the hardware device status that is set while the adapter sees battery voltage.
        /// </summary>
        private const int VBatStatusBitPosition = 6;

        /// <summary>
        /// For adapters that do not report vehicle power apart, the battery bit of the hardware
        /// device status tells it.
        /// </summary>
        internal UwaHardwareStatus(byte[] data, UwaIoStatus ioStatus)
            : base(data)
        {
            HardwareDevice = new UwaHardwareDevice(data[0], data[1]);
            IoStatus = ioStatus;
            VehiclePower = HardwareDevice.IsStatusFlagActive(VBatStatusBitPosition);
        }

        internal UwaHardwareStatus(byte[] data, UwaIoStatus ioStatus, bool vehiclePower)
            : base(data)
        {
            HardwareDevice = new UwaHardwareDevice(data[0], data[1]);
            IoStatus = ioStatus;
            VehiclePower = vehiclePower;
        }

        public new UwaHardwareDevice HardwareDevice { get; }

        public UwaIoStatus IoStatus { get; }

        public bool VehiclePower { get; }
    }

    /// <summary>
    /// The hardware device byte pair of the adapter.
    /// </summary>
    public class UwaHardwareDevice : HardwareDevice
    {
        internal UwaHardwareDevice(byte status, byte clientCount) : base(status, clientCount)
        {
        }
    }

    /// <summary>
    /// The state of the adapter's I/O pins when the hardware status was read.
    /// </summary>
    public class UwaIoStatus
    {
        internal UwaIoStatus(UwaIoData ioData)
        {
            IoData = ioData;
        }

        public UwaIoData IoData { get; }
    }
}
