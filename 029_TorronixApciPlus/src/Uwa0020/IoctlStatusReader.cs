/*
 * Collects a device status snapshot through VocomIoctl: temperature, fault count, CPU figures,
 * WLAN data rate, mode and signal strength, plus RS-232 packet and error counters for both the PC
 * and device sides. ReadStatus makes no Connect or Disconnect calls itself, and any failed
 * property read propagates to the caller with no fallback.
 */
namespace Torronix.ApciPlus.Uwa0020
{
    internal class IoctlStatusReader
    {
		private readonly VocomIoctl ioctl;

		public IoctlStatusReader(VocomIoctl ioctl)
		{
			this.ioctl = ioctl;
		}

		public UwaStatus ReadStatus()
		{
			UwaStatus status = new UwaStatus();
			status.UwaTemperature = (sbyte)ioctl.GetSigned64BitPropertyValue("Device.Temperature");
			status.faultsDetected = (byte)ioctl.GetUnsigned64BitPropertyValue("Device.FaultCount");
			status.rs232Status = GetRs232Status();
			status.structVersion = 1;
			status.uwaCpuFrequency = (ushort)ioctl.GetUnsigned64BitPropertyValue("Device.Cpu.Frequency");
			status.uwaCpuVoltage = (byte)ioctl.GetUnsigned64BitPropertyValue("Device.Cpu.Voltage");
			status.wlanDataRate = (ushort)ioctl.GetUnsigned64BitPropertyValue("Wlan.Radio.DataRate");
			// The connection state is inferred from the data rate rather than read directly: a
			// rate of 54 gives 1 and a rate of 0 gives 0.
			status.wlanConnected = (byte)(status.wlanDataRate > 0 ? 1 : 0);
			// IoctlSetupReader is borrowed only to reuse its text-to-mode mapping over the same
			// ioctl, so unknown modes also report as disabled here.
			IoctlSetupReader reader = new IoctlSetupReader(ioctl);
			status.wlanMode = reader.GetWlanMode();
			status.wlanSignalStrength = (ushort)ioctl.GetUnsigned64BitPropertyValue("Wlan.Radio.SignalStrength");
			return status;
		}

		private UwaRs232Status GetRs232Status()
		{
			UwaRs232Status status = new UwaRs232Status();
			// PC-side and device-side counters come from separate property groups, Rs232.Status.Pc
			// and Rs232.Status.Device.
			status.pcRs232RxErrors = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Pc.RxErrorCount");
			status.pcRs232RxPackets = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Pc.RxPacketCount");
			status.pcRs232TxErrors = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Pc.TxErrorCount");
			status.pcRs232TxPackets = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Pc.TxPacketCount");
			status.uwaRs232RxErrors = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Device.RxErrorCount");
			status.uwaRs232RxPackets = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Device.RxPacketCount");
			status.uwaRs232TxErrors = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Device.TxErrorCount");
			status.uwaRs232TxPackets = (uint)ioctl.GetUnsigned64BitPropertyValue("Rs232.Status.Device.TxPacketCount");
			return status;
		}
	}
}
