using System;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// UWA adapter - Bluetooth or Wireless lan communication.
/// </summary>
public class Uwa : Torronix.ApciPlus.GenericRp1210.Rp1210Adapter, global::Torronix.ApciPlus.Communication.IAdapter, IEquatable<global::Torronix.ApciPlus.Communication.IAdapter>, IUwaAdmin, global::Torronix.ApciPlus.Communication.IAdapterWithEol, IUwaAdminServices, global::Torronix.ApciPlus.GenericRp1210.IDetailedVersion, global::Torronix.ApciPlus.Communication.ITorronixAdapter
{
    /// <summary>
    /// Writes each entry to both logs; every thrown admin and argument error passes through it
    /// first, so a failure is logged before it reaches the caller.
    /// </summary>
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Uwa)));

    /// <summary>
    /// Command codes sent to the adapter; the values are part of the device protocol and must not
    /// be renumbered.
    /// </summary>
    internal enum GenericCommands
    {
        SetEolPowerUpMode = 0x0001,
        ISO15765_REC_ERROR_CONCEPT = 0x0007
    }

    /// <summary>
    /// Driver name handed to the RP1210 base class to find the vendor DLL and its ini file.
    /// </summary>
    const string UwaName = "v3puwa32";

    internal const byte DefaultISO15765_REC_ERROR_CONCEPT = 0x01;

    UwaImplementationBase? uwaImplementation;
    /// <summary>
    /// Set once in the constructor through CreateImplementation, so it is non-null after
    /// construction even though the field is nullable.
    /// </summary>
    internal UwaImplementationBase UwaImplementation => uwaImplementation!;

    /// <summary>
    /// Part number for UWA
    /// </summary>
    public const string Pn88890020 = "88890020";

    /// <summary>
    /// Part number for VCi
    /// </summary>
    public const string Pn88890133 = "88890133";

    /// <summary>
    /// Part number for Vocom
    /// </summary>
    public const string Pn88890300 = "88890300";

    /// <summary>
    /// Part number for unknown
    /// </summary>
    public const string PnUnknown = "Unknown";

    /// <summary>
    /// Assigned in the constructor only when DeviceId is 1 or higher; for a DeviceId of zero or
    /// below both stay null and GetDefaultAdapterSettings returns null.
    /// </summary>
    internal UwaSettings defaultSettingsCan = null!;
    internal UwaSettings defaultSettings1708 = null!;

    /// <summary>
    /// Returns a string with the name and the device of the adapter.
    /// </summary>
    /// <returns>A string with the name and the device of the adapter.</returns>
    public override string ToString()
    {
        // Example: Name "UWA" with DeviceId 33 gives "UWA(33)".
        return FormatNameAndDevice(Name);
    }

    /// <summary>
    /// Returns the partnumber of the adapter.
    /// </summary>
    /// <returns>The partnumber of the adapter.</returns>
    public string GetPartnumber()
    {
        // Relies on the implementation reporting the hardware type; any type not listed falls back
        // to PnUnknown rather than throwing.
        switch (GetAdapterType())
        {
            case global::Torronix.ApciPlus.Communication.AdapterType.Uwa88890020:
                return Pn88890020;
            case global::Torronix.ApciPlus.Communication.AdapterType.Vci88890133:
                return Pn88890133;
            case global::Torronix.ApciPlus.Communication.AdapterType.Vocom88890300:
                return Pn88890300;
            default:
                return PnUnknown;
        }
    }

    string global::Torronix.ApciPlus.Communication.ITorronixAdapter.GetPartnumber(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return GetPartnumber();
    }

    /// <summary>
    /// Format adapter name and device.
    /// </summary>
    /// <param name="name">Adapter name.</param>
    /// <returns>The adapter name followed by the device id.</returns>
    internal string FormatNameAndDevice(string name)
    {
        return string.Format("{0}({1})", name, DeviceId);
    }

    /// <summary>
    /// Returns the instance of the only existing UWA.
    /// </summary>
    /// <param name="deviceId">Device id.</param>
    public Uwa(short deviceId)
        : this("UWA", "USB Wireless Adapter", deviceId, null)
    {
    }

    /// <summary>
    /// Returns the instance of the only existing UWA.
    /// </summary>
    /// <param name="name">Name of the adapter.</param>
    /// <param name="description">Short description of the adapter.</param>
    /// <param name="deviceId">Device id.</param>
    public Uwa(string name, string description, short deviceId)
        : this(name, description, deviceId, null)
    {
    }

    /// <summary>
    /// An explicit RP1210 version skips the ini file lookup; a null version means the ini file
    /// decides.
    /// </summary>
    internal Uwa(string name, string description, short deviceId, string? setRp1210Version)
        : base(name, description, deviceId, UwaName)
    {
        if (setRp1210Version == null)
        {
            // Must run before CreateImplementation, because the implementation chosen depends on
            // Rp1210Version.
            GetRP1210FromIniFile();
        }
        else
        {
            rp1210 = setRp1210Version;
        }
        // Every other member dereferences uwaImplementation with '!', so this call has to stay in
        // the constructor.
        CreateImplementation();

        // Admin defaults to this instance; it is settable so the low-level open and close calls
        // can be routed elsewhere.
        Admin = this;
        // Device ids 1 to 31 use the USB settings and 32 and up use the WLAN settings; the same 32
        // split decides how Ping probes the adapter.
        if (1 <= DeviceId && DeviceId < 32)
        {
            // CAN defaults: default bus speed, 16384-byte transmit and receive buffers, and a
            // final argument of 1.
            defaultSettingsCan = new UwaUsbAdapterSettings(DefaultCanBusSpeed, 16384, 16384, 1);
            defaultSettings1708 = new UwaUsbAdapterSettings(DefaultJ1587BusSpeed, true);
            // The J1708/J1587 default leaves the EOL indicator allowed; the CAN default does not
            // set ForceEolOff here.
            defaultSettings1708.ForceEolOff = false;
        }
        else if (DeviceId >= 32)
        {
            defaultSettingsCan = new UwaWlanAdapterSettings(DefaultCanBusSpeed, 16384, 16384, 1);
            defaultSettings1708 = new UwaWlanAdapterSettings(DefaultJ1587BusSpeed, true);
            defaultSettings1708.ForceEolOff = false;
        }
    }

    /// <summary>
    /// RP1210 version "C" selects the C implementation; any other value, including null, falls back
    /// to the B implementation.
    /// </summary>
    void CreateImplementation()
    {
        if (Rp1210Version == "C")
        {
            uwaImplementation = new UwaCImplementation(this);
        }
        else
        {
            uwaImplementation = new UwaBImplementation(this);
        }
    }

    void SetEolFlag(global::Torronix.ApciPlus.Communication.IConnection connection, bool onOrOff)
    {
        // The connection must have been opened on this very adapter instance; an equal but
        // different instance is rejected.
        if (ReferenceEquals(this, connection.Adapter) == false)
            throw log.Error(new ArgumentException("Carrier and adapter does not correspond."));

        // The EOL switch exists only on carriers that implement IConnectionWithEol; a carrier that
        // is not connected fails this test as well.
        if (connection.Info.Carrier is not global::Torronix.ApciPlus.Rp1210.IConnectionWithEol carrierWithEol)
            throw log.Error(new ArgumentException("Connection does not support EOL or is not connected."));

        if (onOrOff)
            carrierWithEol.SetEolOn();
        else
            carrierWithEol.SetEolOff();
    }

    /// <summary>
    /// Power up the UWA (either bluetooth or wlan).
    /// </summary>
    /// <param name="connection">Connection.</param>
    /// <remarks>
    /// Can be called when the end of line indicator is not wanted, i.e. when the ECU doesn't support it.
    /// </remarks>
    public void SetEolOn(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        log.API(nameof(SetEolOn));
        SetEolFlag(connection, true);
    }

    /// <summary>
    /// Power off the UWA (either bluetooth or wlan).
    /// </summary>
    /// <param name="connection">Connection.</param>
    /// <remarks>
    /// Can be called when the end of line indicator is not wanted, i.e. when the ECU doesn't support it.
    /// </remarks>
    public void SetEolOff(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        log.API(nameof(SetEolOff));
        SetEolFlag(connection, false);
    }

    /// <summary>
    /// Read UWA information and setup.
    /// </summary>
    /// <returns>UWA information and setup.</returns>
    /// <exception cref="Torronix.ApciPlus.Error.UwaAdminException"></exception>
    public UwaInformationSetup ReadUwaInformationSetup()
    {
        // Admin calls share one process-wide lock, so only one admin port is open at a time.
        using (AdminSync.EnterScope())
        {
            // Stays 0 if Open throws, and the finally block then closes handle 0.
            short portHandle = 0;
            try
            {
                short ret;
                portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
                // As with RP1210, values of 128 and above are error codes and 0 to 127 are port
                // handles.
                if (portHandle > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

                UwaAdminSetup uwaAdminSetup = new UwaAdminSetup();

                // The order is setup, then info, then status; the first call that fails aborts the
                // read and no partial result is returned.
                ret = UwaImplementationBase.V3pUwaAdmin.ReadSetup(portHandle, ref uwaAdminSetup);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_ReadSetup", ret));

                UwaInfo uwaInfo = new UwaInfo();
                ret = UwaImplementationBase.V3pUwaAdmin.GetInfo(portHandle, ref uwaInfo);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_GetInfo", ret));

                UwaStatus uwaStatus = new UwaStatus() { structVersion = 1 };
                ret = UwaImplementationBase.V3pUwaAdmin.GetStatus(portHandle, ref uwaStatus);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_GetStatus", ret));

                return new UwaInformationSetup(uwaAdminSetup, uwaInfo, uwaStatus);
            }
            finally
            {
                // Closes only a valid handle; an error code returned by Open is never passed to
                // Close.
                if (portHandle < 128)
                    Admin.AdminClose(portHandle);
            }
        }
    }

    /// <summary>
    /// Write UWA information and setup.
    /// </summary>
    /// <exception cref="Torronix.ApciPlus.Error.UwaAdminException"></exception>
    public void WriteUwaInformationSetup(UwaInformationSetup uwaInformationSetup)
    {
        using (AdminSync.EnterScope())
        {
            short portHandle = 0;
            try
            {
                short ret;
                portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
                if (portHandle > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

                // The setup block is passed by ref, so the driver may write back into the caller's
                // object.
                ret = UwaImplementationBase.V3pUwaAdmin.WriteSetup(portHandle, ref uwaInformationSetup.uwaAdminSetup);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_WriteSetup", ret));
            }
            finally
            {
                if (portHandle < 128)
                    Admin.AdminClose(portHandle);
            }
        }
    }

    /// <summary>
    /// Read all the faults within the UWA system.
    /// </summary>
    /// <returns>A IList containing UwaFaultData.</returns>
    public System.Collections.Generic.IList<UwaFaultData> GetFaultList()
    {
        using (AdminSync.EnterScope())
        {
            short portHandle = 0;
            try
            {
                short ret;
                portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
                if (portHandle > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

                // Two-pass read: first the count, then an array of exactly that size.
                short noOfFaults = 0;
                ret = UwaImplementationBase.V3pUwaAdmin.GetNoOfDefinedFaults(portHandle, ref noOfFaults);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_GetNoOfDefinedFaults", ret));

                // Allocate space
                FaultData[] faultData = new FaultData[noOfFaults];

                // Get data
                ret = UwaImplementationBase.V3pUwaAdmin.GetFaultData(portHandle, ref noOfFaults, faultData);
                // The driver gets noOfFaults by ref and may update it, but the whole array is
                // still converted, so any slots it does not fill come back as default entries.
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_GetFaultData", ret));

                // A count of zero gives an empty list rather than null.
                return faultData.Select(faultData => new UwaFaultData(faultData)).ToList();
            }
            finally
            {
                if (portHandle < 128)
                    Admin.AdminClose(portHandle);
            }
        }
    }

    /// <summary>
    /// Clear all the faults within the UWA system.
    /// </summary>
    /// <exception cref="Torronix.ApciPlus.Error.UwaAdminException"></exception>
    public void ClearFaultList()
    {
        // Unlike the other admin calls, this method does not take AdminSync.
        short portHandle = 0;
        try
        {
            short ret;
            portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
            if (portHandle > 127)
                throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

            ret = UwaImplementationBase.V3pUwaAdmin.EraseFaults(portHandle);
            if (ret != 0)
                throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_eraseFaults", ret));
        }
        finally
        {
            if (portHandle < 128)
                Admin.AdminClose(portHandle);
        }
    }

    /// <summary>
    /// Upgrade UWA firmware.
    /// </summary>
    /// <param name="imageFile">Image file.</param>
    /// <param name="resetAfterUpgrade"><code>true</code>if the device, when we upgrade firmware, should go silent and drop its connection.</param>
    /// <exception cref="Torronix.ApciPlus.Error.UwaAdminException"></exception>
    /// <returns>firmwareUpgradeObject</returns>
    public FirmwareUpgradeObject UpgradeFirmware(string imageFile, bool resetAfterUpgrade)
    {
        using (AdminSync.EnterScope())
        {
            short portHandle = 0;
            short ret = 0;
            try
            {
                // The handle must stay open after a successful start, because
                // GetUpgradeFirmwareStatus polls on it and closes it when the upgrade ends.
                portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
                if (portHandle > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

                ret = UwaImplementationBase.V3pUwaAdmin.FWUpgradeEx(portHandle, imageFile, resetAfterUpgrade ? (short)1 : (short)0);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_FWUpgrade", ret));

                // ret is always 0 here, since any non-zero value has already thrown.
                return new FirmwareUpgradeObject(ret, this);
            }
            finally
            {
                // The close condition tests ret, not portHandle; ret is 0 when Open fails and when
                // FWUpgradeEx succeeds, so neither path closes the handle here.
                if (ret > 127)
                    Admin.AdminClose(portHandle);
            }
        }
    }

    /// <summary>
    /// Reset the UWA (either bluetooth or wlan) to Default configuration.
    /// </summary>
    /// <exception cref="Torronix.ApciPlus.Error.UwaAdminException"></exception>
    /// <remarks>
    /// The current connection should NOT be connected.
    /// The current connection may disconnect and reconnect during reset.
    /// This function is not updated and is not going to be updated!
    /// </remarks>
    public void ResetToDefaultConfiguration()
    {
        // Takes no AdminSync lock, as with ClearFaultList.
        short portHandle = 0;
        try
        {
            short ret;
            portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
            if (portHandle > 127)
                throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

            ret = UwaImplementationBase.V3pUwaAdmin.ResetToDefaultConfiguration(portHandle);
            if (ret != 0)
                throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_ResetToDefaultConfiguration", ret));
        }
        finally
        {
            if (portHandle < 128)
                Admin.AdminClose(portHandle);
        }
    }

    /// <summary>
    /// The signal strength is only valid if the UWA is connected to a vehicle.
    /// </summary>
    /// <returns>The signal strength available for UWA.</returns>
    public int GetSignalStrength()
    {
        return uwaImplementation!.GetSignalStrength();
    }

    /// <summary>
    /// The version FW shall be read from the requested file.
    /// </summary>
    /// <param name="imageFile">Image file.</param>
    /// <returns>New FW image version.</returns>
    public Version GetVersionForFirmware(string imageFile)
    {
        using (AdminSync.EnterScope())
        {
            short portHandle = 0;
            try
            {
                short ret;
                portHandle = UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, null);
                if (portHandle > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle));

                UwaSwVersion uwaSwVersion = new UwaSwVersion();
                ret = UwaImplementationBase.V3pUwaAdmin.GetFWUpgradeInfo(portHandle, imageFile, ref uwaSwVersion);
                if (ret != 0)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_GetFWUpgradeInfo", ret));

                // Maps the image header fields gen, major, minor and patchlvl onto Version(major,
                // minor, build, revision); for example 2.1.8.0.
                return new Version(uwaSwVersion.gen, uwaSwVersion.major, uwaSwVersion.minor, uwaSwVersion.patchlvl);
            }
            finally
            {
                if (portHandle < 128)
                    Admin.AdminClose(portHandle);
            }
        }
    }

    /// <summary>
    /// Polled on the handle that UpgradeFirmware left open; the finally block closes that handle on
    /// the last poll.
    /// </summary>
    internal UpgradeUwaFirmwareProgress GetUpgradeFirmwareStatus(short upgradeCommand, short portHandle)
    {
        using (AdminSync.EnterScope())
        {
            short ret = 0;
            // Starts as PROG_RESULT_OK, so a driver call that throws before setting the status
            // counts as finished and the handle is closed.
            FirmwareUpgradeStatus firmwareUpgradeStatus = FirmwareUpgradeStatus.PROG_RESULT_OK;
            try
            {
                byte percentDone = 0;
                ret = UwaImplementationBase.V3pUwaAdmin.GetFWUpgradeStatus(portHandle, upgradeCommand, ref firmwareUpgradeStatus, ref percentDone);
                if (ret > 127)
                    throw log.Error(new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_FWUpgrade", ret));
                // The upgrade counts as in progress only while the status lies above OK and at or
                // below WRITE_OK, the last code that is no error.
                return new UpgradeUwaFirmwareProgress(firmwareUpgradeStatus, percentDone, (firmwareUpgradeStatus > FirmwareUpgradeStatus.PROG_RESULT_OK) && (firmwareUpgradeStatus <= FirmwareUpgradeStatus.PROG_RESULT_WRITE_OK));
            }
            finally
            {
                // The handle is closed when command 2 is sent, when the status is OK, when it is
                // past WRITE_OK, or when the driver returns an error code; otherwise it is
                // kept for the next poll.
                if (upgradeCommand == 2
                    || firmwareUpgradeStatus == FirmwareUpgradeStatus.PROG_RESULT_OK
                    || firmwareUpgradeStatus > FirmwareUpgradeStatus.PROG_RESULT_WRITE_OK
                    || ret > 127)
                {
                    Admin.AdminClose(portHandle);
                }
            }
        }
    }

    #region IUwaAdminServices
    /// <summary>
    /// True if the IO is connected.
    /// </summary>
    public bool IsIoConnected => uwaImplementation!.IsIoConnected;

    /// <summary>
    /// Connect the IO.
    /// </summary>
    public void ConnectIo()
    {
        uwaImplementation!.ConnectIo();
    }

    /// <summary>
    /// Disconnect the IO.
    /// </summary>
    public void DisconnectIo()
    {
        uwaImplementation!.DisconnectIo();
    }

    /// <summary>
    /// Read the state of the digital IO pins.
    /// </summary>
    /// <returns>State of the IO pins.</returns>
    public StateOfIoPins GetDigitalIo()
    {
        return uwaImplementation!.GetDigitalIo();
    }

    /// <summary>
    /// Write the state of the digital IO pins.
    /// </summary>
    /// <param name="stateOfIoPins">State of the IO pins.</param>
    public void SetDigitalIo(StateOfIoPins stateOfIoPins)
    {
        uwaImplementation!.SetDigitalIo(stateOfIoPins);
    }
    #endregion IUwaAdminServices

    /// <summary>
    /// Only ONE connection should exist to the UWA driver admin thread, use this value for detection.
    /// </summary>
    internal static Lock AdminSync => Tools.AdapterManagerBase.LockObj;

    /// <summary>
    /// getUwaInformationSetup safe.
    /// </summary>
    /// <returns>The safe method does not have full support on FWs that is not greater or equal to FW v 1.8.0.</returns>
    /// <exception cref="NotSupportedException"></exception>
    public UwaInformationSetup GetUwaInformationSetupSafe()
    {
        // All three reads must succeed; any failure, not only Ioctl errors, is rethrown as
        // NotSupportedException with the cause kept as the inner exception.
        try
        {
            return new UwaInformationSetup(GetSetup(), GetInfo(), GetStatus());
        }
        catch (Exception ne)
        {
            throw new NotSupportedException("The safe methods (Ioctl) are not fully supported for UWA/VOCOM FW used.", ne);
        }
    }

    /// <summary>
    /// getInfo safe.
    /// </summary>
    /// <returns>UwaInfo.</returns>
    /// <exception cref="Torronix.ApciPlus.Error.UnsupportedProtocolException">Thrown if a non Uwa device invokes this.</exception>
    /// <exception cref="NotSupportedException">The safe method does not have full support on FWs that is not greater or equal to FW v 1.8.0.</exception>
    public UwaInfo GetInfo()
    {
        try
        {
            return uwaImplementation!.GetInfo();
        }
        catch (IoctlException ioctle)
        {
            throw new NotSupportedException($"The safe methods (Ioctl) are not fully supported for UWA/VOCOM FW used. {ioctle.Message}", ioctle);
        }
    }

    /// <summary>
    /// getSetup safe.
    /// </summary>
    /// <returns>UwaAdminSetup.</returns>
    /// <exception cref="Torronix.ApciPlus.Error.UnsupportedProtocolException">Thrown if a non Uwa device invokes this.</exception>
    /// <exception cref="NotSupportedException">The safe method does not have full support on FWs that is not greater or equal to FW v 1.8.0.</exception>
    public UwaAdminSetup GetSetup()
    {
        try
        {
            return uwaImplementation!.GetSetup();
        }
        catch (IoctlException ioctle)
        {
            throw new NotSupportedException($"The safe methods (Ioctl) are not fully supported for UWA/VOCOM FW used. {ioctle.Message}", ioctle);
        }
    }

    /// <summary>
    /// getStatus safe.
    /// </summary>
    /// <returns>UwaStatus.</returns>
    /// <exception cref="Torronix.ApciPlus.Error.UnsupportedProtocolException">Thrown if a non Uwa device invokes this.</exception>
    /// <exception cref="NotSupportedException">The safe method does not have full support on FWs that is not greater or equal to FW v 1.8.0.</exception>
    public UwaStatus GetStatus()
    {
        try
        {
            return uwaImplementation!.GetStatus();
        }
        catch (IoctlException ioctle)
        {
            throw new NotSupportedException($"The safe methods (Ioctl) are not fully supported for UWA/VOCOM FW used. {ioctle.Message}", ioctle);
        }
    }

    short IUwaAdmin.AdminOpen(short deviceId, string? deviceParamString)
    {
        // Uses this adapter's DeviceId; the deviceId argument is ignored.
        return UwaImplementationBase.V3pUwaAdmin.Open(DeviceId, deviceParamString);
    }

    short IUwaAdmin.AdminClose(short portHandle)
    {
        return UwaImplementationBase.V3pUwaAdmin.Close(portHandle);
    }

    short IUwaAdmin.AdminReadIo(short portHandle, out UwaIoData ioData)
    {
        var uwaIoData = new UwaIoData();
        var ret = UwaImplementationBase.V3pUwaAdmin.ReadIo(portHandle, ref uwaIoData);
        // The out value is a fresh default struct on failure, so callers must check the return
        // code before using the data.
        if (ret == 0)
        {
            ioData = uwaIoData;
            return ret;
        }
        ioData = new UwaIoData();
        return ret;
    }

    short IUwaAdmin.AdminGetInfo(short portHandle, out UwaInfo info)
    {
        var uwaInfo = new UwaInfo();
        var ret = UwaImplementationBase.V3pUwaAdmin.GetInfo(portHandle, ref uwaInfo);
        if (ret == 0)
        {
            info = uwaInfo;
            return ret;
        }
        info = new UwaInfo();
        return ret;
    }

    short IUwaAdmin.AdminReadSetup(short portHandle, out UwaAdminSetup info)
    {
        var uwaAdminSetup = new UwaAdminSetup();
        var ret = UwaImplementationBase.V3pUwaAdmin.ReadSetup(portHandle, ref uwaAdminSetup);
        if (ret == 0)
        {
            info = uwaAdminSetup;
            return ret;
        }
        info = new UwaAdminSetup();
        return ret;
    }

    short IUwaAdmin.AdminReadStatus(short portHandle, out UwaStatus status)
    {
        // The driver reads structVersion to choose the status layout, so it must be set before the
        // call.
        var uwaStatus = new UwaStatus() { structVersion = 1 };
        var ret = UwaImplementationBase.V3pUwaAdmin.GetStatus(portHandle, ref uwaStatus);
        if (ret == 0)
        {
            status = uwaStatus;
            return ret;
        }
        status = new UwaStatus();
        return ret;
    }

    #region IAdapter
    /// <summary>
    /// Returns a new settings with appropiate default settings for CAN or J1587.
    /// </summary>
    /// <param name="protocol">The protocol to get adapter settings for.</param>
    /// <returns>New settings with default adapter settings.</returns>
    public override global::Torronix.ApciPlus.Communication.IAdapterSettings GetDefaultAdapterSettings(global::Torronix.ApciPlus.Communication.IProtocol protocol)
    {
        // J1587 is checked first, and it falls back to the J1708 defaults; the CAN-based protocols
        // and Io share the CAN defaults.
        if (protocol is global::Torronix.ApciPlus.Communication.SaeJ1587)
            return defaultSettings1708;
        if (protocol is global::Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayer
            || protocol is global::Torronix.ApciPlus.Communication.Iso11898DataLinkLayer
            || protocol is global::Torronix.ApciPlus.Communication.Io
            || protocol is global::Torronix.ApciPlus.Communication.SaeJ1939)
            return defaultSettingsCan;

        // Any other protocol is a caller error.
        throw log.Error(new ArgumentException("Protocol not supported.", paramName: nameof(protocol)));
    }

    global::Torronix.ApciPlus.Communication.IAdapterSettings global::Torronix.ApciPlus.Communication.IAdapter.GetDefaultAdapterSettings(global::Torronix.ApciPlus.Communication.IProtocol protocol)
    {
        return GetDefaultAdapterSettings(protocol);
    }
    #endregion IAdapter

    #region IAdapterEx

    /// <summary>
    /// UWA timestamp weight.
    /// </summary>
    public override int TimestampWeight => 1000;

    #endregion IAdapterEx
    #region IRp1210Wrapper
    /// <summary>
    /// Client connect.
    /// </summary>
    /// <param name="deviceId">Virtual Device Id</param>
    /// <param name="protocol">Generic name for the protocal</param>
    /// <param name="txBufferSize">Size the transmit buffer, 16 to 4096 bytes</param>
    /// <param name="rcvBufferSize">Size the receive buffer, must be either 0 or 16 to 4096 bytes</param>
    /// <param name="isAppPacketizingIncomingMsgs">Specifies how the manager provided message returned</param>
    /// <returns>Connection object.</returns>
    /// <exception cref="Rp1210Exception"></exception>
    /// <exception cref="Rp1210ClientConnectException"></exception>
    public override global::Torronix.ApciPlus.Rp1210.IRp1210Connection ClientConnect(short deviceId, string protocol, int txBufferSize, int rcvBufferSize,
        short isAppPacketizingIncomingMsgs)
    {
        var ex = TryClientConnect(deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, out var connection);
        if (ex is not null)
            throw log.Error(ex);
        return connection!;
    }

    internal override Exception? TryClientConnect(short deviceId, string protocol, int txBufferSize, int rcvBufferSize,
        short isAppPacketizingIncomingMsgs, out global::Torronix.ApciPlus.Rp1210.IRp1210Connection? connection)
    {
        connection = null;
        using (log.privateLog.TraceMethod(nameof(ClientConnect)))
        {
            // The first argument is a null window handle; results from 0 to 127 are client ids and
            // anything else is an error code.
            short ret = uwaImplementation!.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs);
            // Negative values are errors too, since a short wraps codes above 32767.
            if (ret < 0 || ret > 127)
            {
                GetErrorMsg(ret, out var uwaErrorMsg);
                return new global::Torronix.ApciPlus.Error.Rp1210Exception(global::Torronix.ApciPlus.Rp1210.Rp1210Function.ClientConnect, ret, this, uwaErrorMsg);
            }
            connection = new UwaConnection(ret, this);
            return null;
        }
    }

    /// <summary>
    /// Connects and then disconnects at once, used only to check that the adapter answers.
    /// </summary>
    internal override Exception? TryPingAdapter(short deviceId, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs)
    {
        short ret = uwaImplementation!.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs);
        if (ret < 0 || ret > 127)
        {
            GetErrorMsg(ret, out var uwaErrorMsg);
            return new global::Torronix.ApciPlus.Error.Rp1210Exception(global::Torronix.ApciPlus.Rp1210.Rp1210Function.ClientConnect, ret, this, uwaErrorMsg);
        }
        uwaImplementation!.ClientDisconnect(ret);
        return null;
    }

    /// <summary>
    /// Retrieve the dll and api version number
    /// </summary>
    /// <param name="dllMajorVersion">DLL major version</param>
    /// <param name="dllMinorVersion">DLL minor version</param>
    /// <param name="apiMajorVersion">API major version</param>
    /// <param name="apiMinorVersion">API minor version</param>
    public override void ReadVersion(out string dllMajorVersion, out string dllMinorVersion,
        out string apiMajorVersion, out string apiMinorVersion)
    {
        // The capacities are only starting sizes; the driver fills each builder with a short
        // version string.
        var dllMajorVersionSB = new System.Text.StringBuilder(2);
        var dllMinorVersionSB = new System.Text.StringBuilder(2);
        var apiMajorVersionSB = new System.Text.StringBuilder(2);
        var apiMinorVersionSB = new System.Text.StringBuilder(2);
        uwaImplementation!.ReadVersion(dllMajorVersionSB, dllMinorVersionSB, apiMajorVersionSB, apiMinorVersionSB);
        dllMajorVersion = dllMajorVersionSB.ToString();
        dllMinorVersion = dllMinorVersionSB.ToString();
        apiMajorVersion = apiMajorVersionSB.ToString();
        apiMinorVersion = apiMinorVersionSB.ToString();
    }

    /// <summary>
    /// Get the text string for a specific error code.
    /// </summary>
    /// <param name="errorCode">Error code.</param>
    /// <param name="description">Description of the error.</param>
    /// <returns>Error code</returns>
    /// <remarks>
    /// From RP1210C documentation<br/>
    /// Values smaller than 128 are physical error numbers. They are physical port numbers for the driver. Port number zero is used for internal error returns.<br/>
    /// A value of 128 or higher is an error condition. Most functions return an error directly. However, certain network management functions return a value to a subsequent call to read a message. The error code 128, for instance, would be returned by a ReadMessage function if there have been no messages since the connection was established. Note that these functions can also return one of the following error conditions:
    /// </remarks>
    public override short GetErrorMsg(short errorCode, out string description)
    {
        // Room for 80 characters, as RP1210 error texts are short.
        var descriptionSB = new System.Text.StringBuilder(80);
        short ret = uwaImplementation!.GetErrorMsg(errorCode, descriptionSB);
        if (ret == 0)
        {
            description = descriptionSB.ToString();
            return ret;
        }
        // Description is null when the lookup fails, despite the non-nullable type.
        description = null!;
        return ret;
    }

    /// <summary>
    /// Ping the adapter.
    /// (Undocumented feature, try to connect to primary device.)
    /// </summary>
    /// <param name="exception">The error found while pinging, or <code>null</code>.</param>
    /// <returns>Availability of the adapter.</returns>
    /// <exception cref="Exception">If exclusive access to the adapter could not be reserved.</exception>
    public override global::Torronix.ApciPlus.Communication.Availability Ping(out Exception? exception)
    {
        // Must be released in the finally block below, or the adapter stays reserved.
        var reserved = ReserveExclusiveAccess();
        if (!reserved)
        {
            throw log.Error(new Exception("Failed to reserve access to adapter. Should not occur."));
        }

        try
        {
            using (SyncObject.EnterScope())
            {
                // USB ids are probed through an admin open; WLAN ids use a full client connect
                // instead, since the 32 split matches the constructor.
                if (DeviceId < 32)
                {
                    short portHandle = 0;
                    try
                    {
                        portHandle = Admin.AdminOpen(DeviceId, null);

                        exception = null;
                        if (portHandle > 127)
                            exception = new global::Torronix.ApciPlus.Error.UwaAdminException("Admin_Open", portHandle);
                        // portHandle is still closed in the finally block when it is 127 or lower.
                        return AdapterAvailable(exception);
                    }
                    finally
                    {
                        if (portHandle < 128)
                            Admin.AdminClose(portHandle);
                    }
                }
                else
                {
                    exception = TryPingAdapter();
                    if (exception is not null)
                    {
                        return AdapterAvailable(exception);
                    }
                    else
                    {
                        return global::Torronix.ApciPlus.Communication.Availability.Available;
                    }
                }
            }
        }
        finally
        {
            FreeExclusiveAccess();
        }
    }

    /// <summary>
    /// Returns the type of the adapter.
    /// </summary>
    /// <returns>The type of the adapter.</returns>
    public global::Torronix.ApciPlus.Communication.AdapterType GetAdapterType()
    {
        return uwaImplementation!.GetAdapterType();
    }

    /// <summary>
    /// Available protocols for the UWA.
    /// </summary>
    public override global::Torronix.ApciPlus.Communication.IProtocol[] Protocols => [global::Torronix.ApciPlus.Communication.SaeJ1587.Protocol,
                global::Torronix.ApciPlus.Communication.Iso11898DataLinkLayer.Protocol,
                global::Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayer.Protocol,
                global::Torronix.ApciPlus.Communication.SaeJ1939.Protocol
            ];
    #endregion IRp1210Wrapper

    #region LogicalAdapter
    global::Torronix.ApciPlus.Communication.IHardwareStatus global::Torronix.ApciPlus.Communication.IAdapter.GetHardwareStatus(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return GetHardwareStatus(connection);
    }

    /// <summary>
    /// This method will get the Uwa hardware status.
    /// </summary>
    /// <param name="connection">Connection from witch to obtain information.</param>
    /// <returns>Uwa <see cref="IUwaHardwareStatus"/>.</returns>
    public IUwaHardwareStatus GetHardwareStatus(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return uwaImplementation!.GetUwaHardwareStatus(connection);
    }

    /// <summary>
    /// This method is Io implementation for UWA.
    /// </summary>
    /// <param name="connection">Connection from witch to set and get UWA Io.</param>
    /// <returns>UwaIoData read from UWA.</returns>
    public UwaIoData GetIo(global::Torronix.ApciPlus.Communication.Connection connection)
    {
        return uwaImplementation!.GetIo(connection);
    }

    /// <summary>
    /// Get the number of channels for a protocol from ini file.
    /// value will be read in the following order:
    /// { adapterType }
    /// or { protocol name }
    /// or { general name }
    /// or Rp1210 default ini file
    /// </summary>
    /// <param name="protocol">Protocol</param>
    /// <returns>Number of channels available.</returns>
    public override int GetNumberOfChannels(global::Torronix.ApciPlus.Communication.IProtocol protocol)
    {
        short limit;
        // Each adapter type reads its own ini section, for example "DeviceInformation16" for
        // Uwa88890020; unknown types fall back to the base lookup.
        switch (uwaImplementation!.GetAdapterType())
        {
            case global::Torronix.ApciPlus.Communication.AdapterType.Uwa88890020:
                limit = 16;
                break;
            case global::Torronix.ApciPlus.Communication.AdapterType.Vci88890133:
                limit = 24;
                break;
            case global::Torronix.ApciPlus.Communication.AdapterType.Vocom88890300:
                limit = 1;
                break;
            default:
                return base.GetNumberOfChannels(protocol);
        }
        var specificDeviceString = "DeviceInformation" + limit.ToString(System.Globalization.CultureInfo.InvariantCulture);
        var retVal = NumberOfChannelsFromIniFile(protocol, specificDeviceString);
        // With a Smart Cable present, at most one channel is reported, whatever the ini file says.
        if (retVal > 0 && IsSmartcablePresent())
        {
            return 1;
        }
        return retVal;
    }
    #endregion LogicalAdapter

    #region ITorronixAdapter
    /// <summary>
    /// Returns the nick name of the Uwa.
    /// </summary>
    /// <returns>The nick name of the Uwa.</returns>
    public string GetNickname()
    {
        return uwaImplementation!.GetNickname();
    }
    string global::Torronix.ApciPlus.Communication.ITorronixAdapter.GetNickname(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return GetNickname();
    }

    global::Torronix.ApciPlus.Communication.AdapterType global::Torronix.ApciPlus.Communication.ITorronixAdapter.GetAdapterType(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return GetAdapterType();
    }

    /// <summary>
    /// Returns true if a UWA Smart Cable is connected to the UWA.
    /// </summary>
    /// <param name="connection">Connection.</param>
    /// <returns>True if the UWA Smart Cable is connected to the UWA.</returns>
    public bool IsSmartcablePresent(global::Torronix.ApciPlus.Communication.IConnection? connection = null)
    {
        // The connection argument is ignored; the adapter-wide state is returned.
        return IsSmartcablePresent();
    }

    /// <summary>
    /// Get a UWA Smart Cable information.
    /// </summary>
    /// <param name="connection">Connection.</param>
    /// <returns>UWA Smart Cable information or <code>null</code> if it is not connectect.</returns>
    public global::Torronix.ApciPlus.Communication.ISmartcableInfo? GetSmartcableInfo(global::Torronix.ApciPlus.Communication.IConnection? connection = null)
    {
        return GetSmartcableInfo();
    }

    /// <summary>
    /// Returns true if a UWA Smart Cable is connected to the UWA.
    /// </summary>
    /// <returns>True if the UWA Smart Cable is connected to the UWA.</returns>
    public bool IsSmartcablePresent()
    {
        return uwaImplementation!.IsSmartcablePresent();
    }

    /// <summary>
    /// Get a UWA Smart Cable information.
    /// </summary>
    /// <returns>UWA Smart Cable information or <code>null</code> if it is not connectect.</returns>
    public SmartcableInfo? GetSmartcableInfo()
    {
        return uwaImplementation!.GetSmartcableInfo();
    }

    /// <summary>
    /// Returns the serial number of the Uwa.
    /// </summary>
    /// <returns>The serial number of the Uwa.</returns>
    public string GetSerialNumber()
    {
        // The serial number from the implementation is converted to text with the current culture.
        return uwaImplementation!.GetSerialNumber().ToString();
    }
    string global::Torronix.ApciPlus.Communication.ITorronixAdapter.GetSerialNumber(global::Torronix.ApciPlus.Communication.IConnection connection)
    {
        return GetSerialNumber();
    }
    #endregion ITorronixAdapter

    #region IDetailedVersion
    /// <summary>
    /// Get the complete version of the firmware for the Uwa.
    /// </summary>
    /// <returns>Complete version of the firmware.</returns>
    public virtual string GetFirmwareVersion()
    {
        return uwaImplementation!.GetFirmwareVersion();
    }
    string global::Torronix.ApciPlus.GenericRp1210.IDetailedVersion.GetFirmwareVersion(global::Torronix.ApciPlus.Communication.IConnection connection) { return GetFirmwareVersion(); }

    /// <summary>
    /// Get the file version of the driver DLL.
    /// </summary>
    /// <returns>File version of the driver DLL.</returns>
    public virtual string GetDllFileVersion()
    {
        return uwaImplementation!.GetDllFileVersion();
    }
    string global::Torronix.ApciPlus.GenericRp1210.IDetailedVersion.GetDllFileVersion(global::Torronix.ApciPlus.Communication.IConnection connection) { return GetDllFileVersion(); }
    #endregion IDetailedVersion

    /// <summary>
    /// Admin
    /// </summary>
    internal IUwaAdmin Admin { get; set; }
}
