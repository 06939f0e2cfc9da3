/*
 * Wraps a 32-bit Windows RP1210 driver for one interface device and exposes CAN, J1708, IO and
 * DoIP (ISO 13400) functions through it. Most queries open a carrier with ClientConnect and call
 * its SendCommand, with one of two kinds of request. One kind uses the generic driver command
 * number plus a leading request byte in a buffer that the driver overwrites with the reply. The
 * other kind uses a DoIP command number with a small or empty payload. Parameterless DoIP helpers
 * open an IPv4 UDP listener connection, use it for the command and then dispose it. UDP listeners
 * are kept one per IP version in a lock-guarded dictionary, and entries leave it when their
 * connection closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210;
using Torronix.ApciPlus.VocomII;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Windows.VocomII.LocateDllApi;
using static Torronix.ApciPlus.Windows.VocomII.LocateDllApi.Structures;
using Lock = System.Threading.Lock;

namespace Torronix.ApciPlus.Windows.VocomII;

[SupportedOSPlatform("windows")]
public class Vocom2 : Rp1210Adapter, IDoipAdapter, ITorronixAdapter, IVocom2, IAdapterWithEol
{
    /// <summary>
    /// Command numbers passed straight to SendCommand as the command id. The payload is one byte, a
    /// serialized configuration or empty, and the return value is a status or the requested value
    /// itself.
    /// </summary>
    private enum DoipCommands
    {
        SetDoipIpAssignment = 0x03E8,
        GetDoipTcpConnectionStatus = 0x03E9,
        GetDoipConfiguration = 0x03EA,
        SetDoipActivationLine = 0x03EB,
        SetDoipConfiguration = 0x03EC,
        GetDoipActivationLine = 0x03ED,
        GetDoipIpAddress = 0x03EE,
        GetDoipIpAssignment = 0x03EF,
        TriggerDoipDetect = 0x03F0
    }

    /// <summary>
    /// Numeric pin ids written as the second byte of the digital-output payload built in
    /// SetIoOutput.
    /// </summary>
    public enum IoOutput
    {
        W = 0,
        X = 1,
        T = 2
    }

    /// <summary>
    /// Wraps the 4-byte reply of the digital-input request. Byte 0 holds the echoed request byte
    /// and is not read; bytes 1 to 3 are the three inputs.
    /// </summary>
    public class IoInput
    {
        private readonly byte[] data;

        /// <summary>
        /// Keeps the caller's array without copying it, so later writes to that array change the
        /// values the properties report.
        /// </summary>
        public IoInput(byte[] data)
        {
            if (data.Length != 4)
                throw new ArgumentException("Data array has to be 4 bytes. ", nameof(data));

            this.data = data;
        }

        /// <summary>
        /// An input counts as set only when its byte is exactly 1; any other value, including 2 or
        /// 0xFF, reads as false.
        /// </summary>
        public bool InputS => data[3] == 1;

        public bool InputY => data[1] == 1;

        public bool Inputz => data[2] == 1;
    }

    /// <summary>
    /// Reference-counts users of the DoIP activation line so that it is raised by the first user
    /// and dropped only by the last one.
    /// </summary>
    private class ActivationCoordinator
    {
        private readonly Vocom2 vocom2;
        /// <summary>
        /// Number of outstanding Enter calls not yet matched by Leave. It is never driven below
        /// zero.
        /// </summary>
        private int refCount;

        public ActivationCoordinator(Vocom2 vocom2)
        {
            this.vocom2 = vocom2;
        }

        /// <summary>
        /// The line is set to 1 only on the transition from 0 to 1 users. For example, three Enter
        /// calls send exactly one command.
        /// </summary>
        public void Enter(IRp1210Connection connection)
        {
            if (refCount++ == 0)
                SetActivationLine(connection, 1);
        }

        /// <summary>
        /// Sends the one-byte state with the SetDoipActivationLine command. The status that
        /// SendCommand returns is not checked here.
        /// </summary>
        static void SetActivationLine(IRp1210Connection connection, byte state)
        {
            var data = new[] { state };
            connection.SendCommand((short)DoipCommands.SetDoipActivationLine, data, 1);
        }

        /// <summary>
        /// A Leave with no matching Enter is ignored. Otherwise the line drops to 0 only when the
        /// count returns to 0; after two Enter calls, the second Leave sends the command.
        /// </summary>
        public void Leave(IRp1210Connection connection)
        {
            if (refCount > 0)
                if (--refCount == 0)
                    SetActivationLine(connection, 0);
        }

        /// <summary>
        /// Leaves only for connections whose carrier is an RP1210 connection and whose adapter is
        /// the owning instance. Closes from other adapters leave the count untouched.
        /// </summary>
        public void OnConnectionClosed(Connection connection)
        {
            if (connection.Info.Carrier is IRp1210Connection rp1210connection && connection.Adapter == vocom2)
                Leave(rp1210connection);
        }
    }

    /// <summary>
    /// Device identifier passed to the identification-scheme constructor. It stays null for the
    /// device-id constructors and is shown by ToString when DeviceId is not positive.
    /// </summary>
    private readonly string idParameterValue;
    internal Vocom2AdapterSettings defaultCanAdapterSettings;
    internal Vocom2AdapterSettings defaultJ1708AdapterSettings;

    public const string Pn88894000 = "88894000";
    public const string Pn88894100 = "88894100";
    public const string Pn88894200 = "88894200";
    public const string PnUnknown = "Unknown";

    /// <summary>
    /// When a smartcable is detected, every protocol except J1587 that has at least one channel
    /// reports exactly one. IsSmartcablePresent(null) opens and closes an IO connection for this
    /// check unless DeviceId is 4.
    /// </summary>
    public override int GetNumberOfChannels(IProtocol protocol)
    {
        var numberOfChannels = base.GetNumberOfChannels(protocol);
        if (protocol is not SaeJ1587 && numberOfChannels > 0 && ((ITorronixAdapter)this).IsSmartcablePresent(null))
            return 1;

        return numberOfChannels;
    }

    /// <summary>
    /// Protocols read from the ini file by PopulateProtocols; Protocols returns a fresh array copy
    /// of it.
    /// </summary>
    private List<IProtocol> protocols;
    private Vocom2AdapterSettings defaultDoipAdapterSettings;
    private ActivationCoordinator DoipActivationCoordinator;
    private Vocom2AdapterSettings defaultCanAdapterFdSettings;
    private const int DefaultDoipBusSpeed = 500000;
    /// <summary>
    /// Generic driver command number shared by the device-information (0xD0), smartcable (0xD1) and
    /// digital IO requests. The request kind is chosen by the first payload byte.
    /// </summary>
    private const int RP1210_GENERIC_DRIVER_COMMAND = 14;
    private readonly BothLogs log = new BothLogs(new DoubleLog("Vocom2"));

    /// <summary>
    /// Guards udpConnectionPerIpVersion in StartUdpListener, the CloseUdp overloads and the Request
    /// methods.
    /// </summary>
    private readonly Lock _lockUdpConnectionPerIpVersion = new();
    /// <summary>
    /// At most one UDP listener per IP version. StartUdpListener refuses a second one until the
    /// first is closed or removed.
    /// </summary>
    private Dictionary<IpVersion, UdpConnection> udpConnectionPerIpVersion = [];
    /// <summary>
    /// Protocol name used to open IO connections. PopulateProtocols replaces it with any ini
    /// protocol string that contains "IO".
    /// </summary>
    private string IoProtocolString = "IO";
    /// <summary>
    /// Creates UDP listener connections. The internal constructor replaces it with an injected
    /// factory.
    /// </summary>
    private readonly IUdpConnectionFactory UdpConnectionFactory = new UdpConnectionFactory();

    #region AdapterStuff

    /// <summary>
    /// Selects which identifying settings wrapper the second constructor builds around every
    /// default settings object.
    /// </summary>
    public enum Vocom2DeviceIdentificationScheme
    {
        SerialNumber,
        IpAddr,
        DeviceName
    }

    /// <summary>
    ///     The following call enumerates all VocomII devices connected to the PC, carries out RP1210 commands requesting the
    ///     device type and serial number, and maps these items to
    ///     their RP1210 device id (index).
    ///     The serial number is used to uniquely identify the device.
    ///     VocomII devices have a constant device name "VocomII" and an IP address that depends upon the device's DHCP
    ///     configuration.
    ///     The device type follows a mapping to determine RP1210 device id (index 0 to 127 for a USB connected device):
    ///     USB index      : (DeviceType*4) + 1 + DeviceIndex
    ///     Bluetooth index: Is "Bluetooth" type + 1. Only one "Bluetooth" type is used. More than one are not allowed.
    ///     IP index       : 128 + (DeviceType*4) + 1 + DeviceIndex
    ///         This index is not used for RP1210A VocomII UDP connect. It is shown here for information only.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="DllNotFoundException"></exception>
    /// <exception cref="Exception"></exception>
    public static List<Vocom2Info> GetConnectedDevices(bool mapToInifile = false)
    {
        // The locator is disposed when the call ends, whether it returns or throws; failure to
        // load, initialize or list devices each raises an exception instead of returning an empty
        // list.
        using (var locator = new BaseLocateAPI())
        {
            if (!locator.LoadDll()) throw new DllNotFoundException("Can't find the VocomLocate.dll");
            if (!locator.Initialize()) throw new Exception("Failed to initialize VocomLocate.Dll");

            if (locator.GetDeviceList())
            {
                var list = locator.Devices.Select(dev => new Vocom2Info(dev)).ToList();

                if (mapToInifile)
                    MapUsbConnectedInInifile(list, locator);

                return list;
            }
            else
            {
                throw new Exception("Failed to get device list.");
            }
        }
    }


    /// <summary>
    /// Assigns sequential RP1210 device ids from 1 to the USB-connected devices in SerialNumber
    /// order, writes an ini entry for each one and stores the id on the device info. For example,
    /// serials B and A get ids 2 and 1.
    /// </summary>
    private static void MapUsbConnectedInInifile(List<Vocom2Info> foundDevicesList, BaseLocateAPI locator)
    {
        if (foundDevicesList != null)
        {
            // Sorting by SerialNumber gives the same device the same id on every run while the set
            // of attached devices stays unchanged. Devices that are not USB-connected are left
            // without a new id.
            var foundUsbDevices = foundDevicesList.Where(d => d.IsUsbConnected).OrderBy(i => i.SerialNumber);
            uint negotiatedDeviceId = 1;
            foreach (var foundUsbDevice in foundUsbDevices)
            {
                // Create INI file entry
                locator.SetDeviceInformation(negotiatedDeviceId, "USB", "VocomII", "SN" + foundUsbDevice.SerialNumber);
                foundUsbDevice.DeviceId = negotiatedDeviceId;
                negotiatedDeviceId++;
            }
        }
    }

    /// <summary>
    /// Resets device id 1 to any USB device and id 2 to any wireless device. Only LoadDll is called
    /// here; Initialize is not.
    /// </summary>
    public static void RestoreDeviceId1and2()
    {
        using (var locator = new BaseLocateAPI())
        {
            if (!locator.LoadDll()) throw new DllNotFoundException("Can't find the VocomLocate.dll");

            locator.SetDeviceInformation(1, "USB", "VocomII", "ANY");
            locator.SetDeviceInformation(2, "WIRELESS", "VocomII", "ANY");
        }
    }

    #endregion


    /// <summary>
    /// Identifies the device by its RP1210 device id; the default settings carry no identifying
    /// parameter.
    /// </summary>
    public Vocom2(string name, string description, short deviceId)
        : base(name, description, deviceId, "VCOMII32")
    {
        // Runs first, so a wrong platform or bitness throws before any ini file is read or any
        // settings are built.
        SafeGuardWindows32BitUsage();
        GetRP1210FromIniFile();
        defaultCanAdapterSettings = new Vocom2AdapterSettings(DefaultDoipBusSpeed, 16 * 1024, 16 * 1024);
        defaultJ1708AdapterSettings = new Vocom2AdapterSettings(9600, true);
        defaultDoipAdapterSettings =  new Vocom2AdapterSettings(DefaultDoipBusSpeed);
        PopulateProtocols();
        DoipActivationCoordinator = new ActivationCoordinator(this);

        // CAN FD settings reuse the 500000 value of DefaultDoipBusSpeed together with a second bus
        // rate of 2000000.
        defaultCanAdapterFdSettings = new Vocom2AdapterSettings(DefaultDoipBusSpeed, false, true, false, 16 * 1024, 16 * 1024, 2000000, true);
    }

    /// <summary>
    /// The condition reduces to "not Windows or a 64-bit process". The only accepted host is a
    /// 32-bit process on Windows, because the driver library it wraps is 32-bit.
    /// </summary>
    private void SafeGuardWindows32BitUsage()
    {
        bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        bool isProcess64Bit = Environment.Is64BitProcess;

        if (!isWindows || (isWindows && isProcess64Bit))
            throw new PlatformNotSupportedException("Critical Error: 'vcomII32.dll' is a 32-bit Windows binary. The hosting application MUST be compiled as x86 and run on Windows.");
    }

    /// <summary>
    /// Passes device id 0 to the base class. TryClientConnect then accepts only protocol strings
    /// that contain SerialNumber, IPv4Addr, IPv6Addr or DeviceName, so every default settings
    /// object here wraps idParameterValue.
    /// </summary>
    public Vocom2(string name, string description, Vocom2DeviceIdentificationScheme identificationScheme,
        string idParameterValue)
        : base(name, description, 0, "VCOMII32")
    {
        SafeGuardWindows32BitUsage();
        this.idParameterValue = idParameterValue;
        GetRP1210FromIniFile();
        // Each branch builds the same four default settings as the device-id constructor; only the
        // wrapper type differs.
        switch (identificationScheme)
        {
            case Vocom2DeviceIdentificationScheme.SerialNumber:
                defaultCanAdapterSettings =
                    new Vocom2IdDeviceBySerialAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed, 16 * 1024, 16 * 1024),
                        idParameterValue);
                defaultJ1708AdapterSettings =
                    new Vocom2IdDeviceBySerialAdapterSettings(new Vocom2AdapterSettings(9600, true), idParameterValue);
                defaultDoipAdapterSettings =
                    new Vocom2IdDeviceBySerialAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed),
                        idParameterValue);
                defaultCanAdapterFdSettings =
                    new Vocom2IdDeviceBySerialAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed, false, true, false, 16 * 1024, 16 * 1024, 2000000, true),
                        idParameterValue);
                break;
            case Vocom2DeviceIdentificationScheme.IpAddr:
                defaultCanAdapterSettings =
                    new Vocom2IdDeviceByIPAddressAdapterSettings(
                        new Vocom2AdapterSettings(DefaultDoipBusSpeed, 16 * 1024, 16 * 1024), idParameterValue);
                defaultJ1708AdapterSettings =
                    new Vocom2IdDeviceByIPAddressAdapterSettings(new Vocom2AdapterSettings(9600, true),
                        idParameterValue);
                defaultDoipAdapterSettings =
                    new Vocom2IdDeviceByIPAddressAdapterSettings(
                        new Vocom2AdapterSettings(DefaultDoipBusSpeed), idParameterValue);
                defaultCanAdapterFdSettings =
                    new Vocom2IdDeviceByIPAddressAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed, false, true, false, 16 * 1024, 16 * 1024, 2000000, true),
                        idParameterValue);
                break;
            case Vocom2DeviceIdentificationScheme.DeviceName:
                defaultCanAdapterSettings =
                    new Vocom2IdDeviceByNameAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed, 16 * 1024, 16 * 1024),
                        idParameterValue);
                defaultJ1708AdapterSettings =
                    new Vocom2IdDeviceByNameAdapterSettings(new Vocom2AdapterSettings(9600, true), idParameterValue);
                defaultDoipAdapterSettings =
                    new Vocom2IdDeviceByNameAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed),
                        idParameterValue);
                defaultCanAdapterFdSettings =
                    new Vocom2IdDeviceByNameAdapterSettings(new Vocom2AdapterSettings(DefaultDoipBusSpeed,false, true, false, 16 * 1024, 16 * 1024, 2000000, true),
                        idParameterValue);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(identificationScheme), identificationScheme, null);
        }

        PopulateProtocols();
        DoipActivationCoordinator = new ActivationCoordinator(this);
    }

    /// <summary>
    /// Same as the device-id constructor except for the UDP connection factory, which
    /// StartUdpListener then uses.
    /// </summary>
    internal Vocom2(string name, string description, short deviceId, IUdpConnectionFactory udpConnectionFactory)
        : base(name, description, deviceId, "VCOMII32")
    {
        SafeGuardWindows32BitUsage();
        GetRP1210FromIniFile();
        defaultCanAdapterSettings = new Vocom2AdapterSettings(DefaultDoipBusSpeed, 16 * 1024, 16 * 1024);
        defaultJ1708AdapterSettings = new Vocom2AdapterSettings(9600, true);
        defaultDoipAdapterSettings = new Vocom2AdapterSettings(DefaultDoipBusSpeed);
        PopulateProtocols();
        DoipActivationCoordinator = new ActivationCoordinator(this);
        defaultCanAdapterFdSettings = new Vocom2AdapterSettings(DefaultDoipBusSpeed, false, true, false, 16 * 1024, 16 * 1024, 2000000, true);
        // Assigned last, so the UDP factory is replaced before StartUdpListener can use it.
        UdpConnectionFactory = udpConnectionFactory;
    }

    /// <summary>
    /// Device id 4 is answered as variant 3 without opening a connection. Any other id opens a
    /// temporary IO connection, disposed by the using declaration, and reads the variant from it.
    /// </summary>
    public AdapterType GetAdapterType()
    {
        if (DeviceId == 4)
            return AdapterType.Vocom2Variant3;

        using var connection = Connect(Io.Protocol);
        return ((ITorronixAdapter)this).GetAdapterType(connection);
    }

    /// <summary>
    /// A null connection falls back to GetAdapterType, which opens its own. Variant bytes 1 to 3
    /// map to the three adapter types, and any other value gives NotDetermined.
    /// </summary>
    AdapterType ITorronixAdapter.GetAdapterType(IConnection connection)
    {
        if (connection == null)
            return GetAdapterType();

        switch (ReadDeviceInformation(connection).DeviceVariant)
        {
            case 1: return AdapterType.Vocom2Variant1;
            case 2: return AdapterType.Vocom2Variant2;
            case 3: return AdapterType.Vocom2Variant3;
            default: return AdapterType.NotDetermined;
        }
    }

    public string GetPartnumber()
    {
        if (DeviceId == 4)
            return Pn88894200;

        using var connection = Connect(Io.Protocol);
        return GetPartnumber(connection);
    }

    /// <summary>
    /// Same variant-to-result mapping as the adapter type. Variant 2 gives Pn88894100, and a
    /// variant outside 1 to 3 gives PnUnknown rather than an exception.
    /// </summary>
    private string GetPartnumber(IConnection connection)
    {
        string partnumber;
        switch (ReadDeviceInformation(connection).DeviceVariant)
        {
            case 1:
                partnumber = Pn88894000;
                break;
            case 2:
                partnumber = Pn88894100;
                break;
            case 3:
                partnumber = Pn88894200;
                break;
            default:
                partnumber = PnUnknown;
                break;
        }

        return partnumber;
    }

    string ITorronixAdapter.GetPartnumber(IConnection connection)
    {
        return connection == null ? GetPartnumber() : GetPartnumber(connection);
    }

    /// <summary>
    /// Uses a raw carrier rather than a Connection, so the finally block must disconnect it;
    /// without it the driver client would stay open whenever the read throws.
    /// </summary>
    public string GetSerialNumber()
    {
        var connection = GetVocom2CarrierIo();
        try
        {
            // The argument is a Vocom2Carrier, so overload resolution picks the private carrier
            // overload and skips the adapter-ownership check.
            return ReadDeviceInformation(connection).serialNummber;
        }
        finally
        {
            connection.ClientDisconnect();
        }
    }

    public string GetSerialNumber(IConnection connection)
    {
        return ReadDeviceInformation(connection).serialNummber;
    }

    /// <summary>
    /// The caller owns the returned Connection. It wraps a newly connected IO carrier and the IO
    /// default settings.
    /// </summary>
    public Connection GetConnectionForIO()
    {
        var connection = GetVocom2CarrierIo();
        return new Connection(this, new Rp1210Info(connection), new ConnectionSettings(GetDefaultAdapterSettings(Io.Protocol), GetDefaultCommunicationSettings(Io.Protocol)));
    }

    /// <summary>
    /// Opens an IO client and builds its protocol string from the connect parameters of
    /// defaultCanAdapterSettings. For example, two parameters A=1 and B=2 give "IO:A=1,B=2", and
    /// none give just "IO".
    /// </summary>
    private Vocom2Carrier GetVocom2CarrierIo()
    {
        var connectParameters = defaultCanAdapterSettings.GetRp1210ConnectParameters(Io.Protocol);
        string protocolString = string.Empty;
        if (connectParameters.Count == 0)
        {
            protocolString = IoProtocolString;
        }
        else
        {
            var builder = new StringBuilder();
            builder.Append(IoProtocolString);
            builder.Append(':');
            bool first = true;
            foreach (var parameter in connectParameters)
            {
                if (!first)
                    builder.Append(',');
                else
                    first = false;

                builder.AppendFormat("{0}={1}", parameter.Name, parameter.Value);
            }

            protocolString = builder.ToString();
        }

        // The "as" cast yields null if ClientConnect returns a carrier of another type, and
        // callers use the result directly.
        return ClientConnect(DeviceId, protocolString, 0, 0, 0) as Vocom2Carrier;
    }

    /// <summary>
    /// Accepts only connections opened by this instance whose carrier is a Vocom2Carrier; anything
    /// else raises ConnectionException.
    /// </summary>
    public MULTICAST ReadDeviceInformation(IConnection connection)
    {
        if (connection.Info.Carrier is Vocom2Carrier rp1210Connection && connection.Adapter.Equals(this))
        {
            return ReadDeviceInformation(rp1210Connection);
        }

        throw new ConnectionException("The connection does not belong to this adapter.");
    }

    /// <summary>
    /// Sends request byte 0xD0 in a buffer one byte larger than MULTICAST. The driver writes the
    /// structure into the rest of that buffer, which is then marshalled from offset 1.
    /// </summary>
    private MULTICAST ReadDeviceInformation(Vocom2Carrier rp1210Connection)
    {
        byte message = 0xD0;
        var size = Marshal.SizeOf(new MULTICAST());
        // The extra leading byte holds the request code, so the reply structure starts at index 1.
        var data = new byte[1 + size];
        data[0] = message;

        // SendCommand fills data in place; the status is checked before the buffer is read.
        var result = rp1210Connection.SendCommand((short)RP1210_GENERIC_DRIVER_COMMAND, data, (short)data.Length);

        if (result == 0) // SUCCESS
        {
            // Pin data array so that is OK to use storeInfo as a pointer.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Pinning stops the garbage collector from moving the array while PtrToStructure reads
            // it through a raw pointer that is offset past the request byte.
            var storeInfo = Marshal.PtrToStructure<MULTICAST>(handle.AddrOfPinnedObject() + 1);
            _ = storeInfo.serialNummber; // trim null chars at end

            handle.Free();
            return storeInfo;
        }

        // Any nonzero status becomes an Rp1210Exception carrying that code.
        throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);
    }

    string ITorronixAdapter.GetSerialNumber(IConnection connection)
    {
        if (connection == null)
            return GetSerialNumber();
        return GetSerialNumber(connection);
    }

    public string GetNickname()
    {
        using var connection = Connect(Io.Protocol);
        return ((ITorronixAdapter)this).GetNickname(connection);
    }

    string ITorronixAdapter.GetNickname(IConnection connection)
    {
        if (connection == null)
            return GetNickname();

        return ReadDeviceInformation(connection).DeviceName;
    }

    /// <summary>
    /// Device id 4 always reports no smartcable. Otherwise a null connection is replaced by a
    /// temporary IO connection that is disposed after the check.
    /// </summary>
    bool ITorronixAdapter.IsSmartcablePresent(IConnection connection)
    {
        if (DeviceId == 4) // VocomII Pro
            return false;

        if (connection == null)
        {
            using var ioConnection = Connect(Io.Protocol);
            return IsSmartcablePresent(ioConnection);
        }
        else
        {
            return IsSmartcablePresent(connection);
        }
    }

    /// <summary>
    /// Get's information about the possible connected smartcable
    /// </summary>
    /// <returns>Returns null if no smartcable is connected. Otherwise a list containing all licensed merlin platform's</returns>
    ISmartcableInfo ITorronixAdapter.GetSmartcableInfo(IConnection connection)
    {
        if (connection == null)
        {
            return null;
        }

        return GetSmartcableInfo(connection);
    }

    /// <summary>
    /// Returns true only when the 0xD1 request returns exactly 1. Zero and every other status,
    /// including error codes, return false rather than throwing, unlike GetSmartcableInfo.
    /// </summary>
    public bool IsSmartcablePresent(IConnection connection)
    {
        byte message = (byte)0xD1;
        var data = new byte[506];
        data[0] = message;

        if (connection.Info.Carrier is Vocom2Carrier rp1210connection && connection.Adapter.Equals(this))
        {
            var retVal = rp1210connection.SendCommand((short)RP1210_GENERIC_DRIVER_COMMAND, data, (short)data.Length);

            return retVal == 1;
        }

        throw new ConnectionException("The connection does not belong to this adapter.");
    }

    /// <summary>
    /// Uses the same 0xD1 request as IsSmartcablePresent, but also parses the reply. Status 1
    /// returns parsed info, 0 returns null and any other status throws.
    /// </summary>
    public ISmartcableInfo GetSmartcableInfo(IConnection connection)
    {
        byte message = 0xD1;
        var data = new byte[506];
        data[0] = message;

        if (connection.Info.Carrier is Vocom2Carrier rp1210connection && connection.Adapter.Equals(this))
        {
            var retVal = rp1210connection.SendCommand((short)RP1210_GENERIC_DRIVER_COMMAND, data, (short)data.Length);

            if (retVal == 1) // Smartcable connected
            {
                // Decodes bytes 1 to 505 as Latin-1, splits on NUL and drops empty pieces, so runs
                // of NUL padding between or after strings leave only the non-empty fields.
                var stringArray = Encoding.Latin1.GetString(data, 1, data.Length - 1).Split('\0').Where(a => !string.IsNullOrEmpty(a)).ToList();

                // Uses the first six non-empty strings in order; a reply with fewer than six makes
                // the indexing throw ArgumentOutOfRangeException.
                return new SmartcableInfo(stringArray[0], stringArray[1], stringArray[2], stringArray[3], stringArray[4], stringArray[5]);
            }

            if (retVal == 0) // Fail or no smartcable connected.
            {
                return null;
            }

            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)retVal, rp1210connection, this);
        }

        throw new ConnectionException("The connection does not belong to this adapter.");
    }

    /// <summary>
    /// Rebuilds the protocol list from the ini file. Names are matched case-insensitively to
    /// protocol singletons, and unrecognised names are skipped without error.
    /// </summary>
    private void PopulateProtocols()
    {
        protocols = [];

        foreach (string protocolstring in GetProtocolsFromIniFile())
        {
            // Lowercasing makes "J1939" and "j1939" both select SaeJ1939.
            switch (protocolstring.ToLower())
            {
                case "j1708":
                    protocols.Add(SaeJ1587.Protocol);
                    break;
                case "can":
                    protocols.Add(Iso11898DataLinkLayer.Protocol);
                    break;
                case "iso15765":
                    protocols.Add(Iso15765NetworkLayer.Protocol);
                    break;
                case "j1939":
                    protocols.Add(SaeJ1939.Protocol);
                    break;
                case "iso13400_tcp":
                    protocols.Add(Iso13400NetworkLayer.Protocol);
                    break;
            }

            // This check is case-sensitive, and when several strings contain "IO" the last one
            // wins.
            if (protocolstring.Contains("IO"))
                IoProtocolString = protocolstring;
        }
    }

    /// <summary>
    /// Reads the comma-separated protocol ids from VendorInformation and returns the ProtocolString
    /// of each matching section. For example, "1,2" reads ProtocolInformation1 and
    /// ProtocolInformation2.
    /// </summary>
    protected override List<string> GetProtocolsFromIniFile()
    {
        // Ids are not trimmed, so "1, 2" looks up a section named "ProtocolInformation 2".
        string[] protocolIds = GetFromInifile("VendorInformation", "Protocols").Split(',');
        List<string> protocolStrings = new List<string>();

        foreach (string protocolId in protocolIds)
        {
            string section = string.Format("ProtocolInformation{0}", protocolId);
            string protocolString = GetFromInifile(section, "ProtocolString");
            protocolStrings.Add(protocolString);
        }

        return protocolStrings;
    }

    #region vocom2.dll specific

    #region DOIP

    /// <summary>
    /// Sends the serialized configuration; any nonzero status throws. Carriers that are not
    /// Vocom2Carrier are refused before anything is sent.
    /// </summary>
    public void SetDoipIpAssignment(IConnection connection, VocomIIDoipIpAssignmentConfiguration config)
    {
        Vocom2Carrier rp1210Connection = connection.Info.Carrier as Vocom2Carrier ?? throw new ConnectionException("Wrong type of connection"); ;

        var data = config.GetBytes();

        var result = rp1210Connection.SendCommand((short)DoipCommands.SetDoipIpAssignment, data, (short)data.Length);
        if (result != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);
    }

    /// <summary>
    /// Retries with a doubled buffer while the driver reports a buffer that is too small. The reply
    /// bytes are then parsed into a configuration.
    /// </summary>
    public VocomIIDoipIpAssignmentConfiguration GetDoipIpAssignment(IConnection connection)
    {
        byte[] data;

        // Doubled before the first send, so the first attempt uses 200 bytes, then 400, 800 and so
        // on.
        var bufferSize = 50 * 2; // The recommended size is 50 bytes
        Vocom2Carrier rp1210connection = connection.Info.Carrier as Vocom2Carrier ?? throw new ConnectionException("Wrong type of connection");
        short status = 0;
        do
        {
            bufferSize *= 2;
            data = new byte[bufferSize];
            status = rp1210connection.SendCommand((short)DoipCommands.GetDoipIpAssignment, data, (short)data.Length);
        } while (status == 133 || status == 141); // ERROR_RP1210_BUFFER_TOO_SMALL or ERR_BUFFER_OVERFLOW

        // Any status that ends the loop other than 0 is an error; status 133 or 141 never reaches
        // here.
        if (status != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, rp1210connection, connection.Adapter);

        return new VocomIIDoipIpAssignmentConfiguration(data);
    }

    /// <summary>
    /// Reads the current assignment first and writes the default only when it differs, so an
    /// adapter already on the default is not reconfigured.
    /// </summary>
    public void SetDefaultDoipIpAssignment(IConnection connection)
    {
        var current = GetDoipIpAssignment(connection);
        if (current.Same(VocomIIDoipIpAssignmentConfiguration.DefaultConfig))
            return;

        SetDoipIpAssignment(connection, VocomIIDoipIpAssignmentConfiguration.DefaultConfig);
    }

    #endregion DOIP

    /// <summary>
    /// Returns a copy, so callers cannot change the adapter's own protocol list.
    /// </summary>
    public override IProtocol[] Protocols => protocols.ToArray();

    /// <summary>
    /// CAN-based protocols share defaultCanAdapterSettings, J1587 and IO share the J1708 settings,
    /// and both DoIP protocols share the DoIP settings. Any other protocol is logged and raised as
    /// ArgumentException.
    /// </summary>
    public override IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
    {
        if (protocol is Iso11898DataLinkLayer || protocol is Iso15765NetworkLayer || protocol is SaeJ1939)
            return defaultCanAdapterSettings;
        if (protocol is SaeJ1587)
            return defaultJ1708AdapterSettings;
        if (protocol is Iso13400Udp || protocol is Iso13400NetworkLayer)
            return defaultDoipAdapterSettings;
        // IO deliberately receives the J1708 settings here, while GetVocom2CarrierIo takes its
        // connect parameters from the CAN settings.
        if (protocol is Io)
            return defaultJ1708AdapterSettings;
        if (protocol is Iso11898FdDataLinkLayer)
            return defaultCanAdapterFdSettings;

        throw log.Error(new ArgumentException("Protocol not supported.", nameof(protocol)));
    }

    IHardwareStatus IAdapter.GetHardwareStatus(IConnection connection)
    {
        return GetHardwareStatus(connection);
    }

    /// <summary>
    /// Status 0 is parsed into a hardware status that includes key-on state. Any other status is
    /// logged and thrown, and a non-Vocom2Carrier connection raises ArgumentException.
    /// </summary>
    public IHardwareStatusWithKeyOn GetHardwareStatus(IConnection connection)
    {
        if (connection.Info.Carrier is not Vocom2Carrier rp1210Connection)
        {
            throw new ArgumentException("Wrong type og Connection", nameof(connection));
        }

        var status = rp1210Connection.GetHardwareStatus(out var data, 0);

        if (status == 0)
            return new Vocom2HardwareStatus(data);

        throw log.Error(new Rp1210Exception(Rp1210Function.GetHardwareStatus, status, rp1210Connection, this));
    }

    public override int TimestampWeight => timestampWeightFromIni;

    #endregion AdapterStuff

    #region IRp1210Driver

    /// <summary>
    /// Turns TryClientConnect's returned exception into a thrown one. Unless connect logging is
    /// disabled, a hardware-not-responding error is logged as a warning and every other error as an
    /// error first.
    /// </summary>
    public override IRp1210Connection ClientConnect(short deviceId, string protocol, int txBufferSize,
        int rcvBufferSize, short isAppPacketizingIncomingMsgs)
    {
        // ArgumentExceptions thrown inside TryClientConnect for a bad device id and parameter
        // combination propagate directly and bypass this logging.
        var exception = TryClientConnect(deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, out var connection);
        if (exception != null)
        {
            if (!IsErrorLoggingForConnectDisabled)
            {
                if (exception is Rp1210Exception rp && rp.ErrorCode ==ErrorCodes.ERR_HARDWARE_NOT_RESPONDING)
                    log.Warn(exception);
                else
                    log.Error(exception);
            }

            throw exception;
        }

        return connection;
    }

    /// <summary>
    /// Each StringBuilder is passed to the driver, which writes the version text into it; the four
    /// strings are copied out afterwards.
    /// </summary>
    public override void ReadVersion(out string dllMajorVersion, out string dllMinorVersion, out string apiMajorVersion,
        out string apiMinorVersion)
    {
        StringBuilder vDLLMajorVersion = new StringBuilder(2);
        StringBuilder vDLLMinorVersion = new StringBuilder(2);
        StringBuilder vAPIMajorVersion = new StringBuilder(2);
        StringBuilder vAPIMinorVersion = new StringBuilder(2);
        Vocom2Carrier.VCOMII32Dll.ReadVersion(vDLLMajorVersion, vDLLMinorVersion, vAPIMajorVersion, vAPIMinorVersion);
        dllMajorVersion = vDLLMajorVersion.ToString();
        dllMinorVersion = vDLLMinorVersion.ToString();
        apiMajorVersion = vAPIMajorVersion.ToString();
        apiMinorVersion = vAPIMinorVersion.ToString();
    }

    /// <summary>
    /// Returns the driver's status. The description is filled only when that status is NO_ERROR and
    /// is otherwise empty.
    /// </summary>
    public override short GetErrorMsg(short errorCode, out string description)
    {
        StringBuilder descriptionOut = new StringBuilder(80);
        short retVal = Vocom2Carrier.VCOMII32Dll.GetErrorMsg(errorCode, descriptionOut);
        if (retVal == (short)ErrorCodes.NO_ERROR)
        {
            description = descriptionOut.ToString();
            return retVal;
        }

        description = string.Empty;
        return retVal;
    }

    /// <summary>
    /// Returns rather than throws driver failures so that callers can choose how to log them. On
    /// failure the out connection stays null.
    /// </summary>
    internal override Exception TryClientConnect(short deviceId, string protocol, int txBufferSize,
        int rcvBufferSize, short isAppPacketizingIncomingMsgs, out IRp1210Connection connection)
    {
        connection = null;

        using (log.privateLog.TraceMethod("ClientConnect"))
        {
            log.privateLog.Trace(
                "ClientConnect deviceId= {0}, protocol = {1} , tx/rxBuffer = {2}/{3}",
                deviceId, protocol, txBufferSize, rcvBufferSize);

            // Device id 0 requires an identifying parameter in the protocol string, and a positive
            // id forbids one; these two cases are thrown immediately.
            var deviceIsIdentifyableByCustomParam = VerifyProtocolStringContainsReqCustomParams(protocol, out var msg);
            if (deviceId == 0 && !deviceIsIdentifyableByCustomParam)
            {
                throw new ArgumentException("VocomII ClientConnect failed! Device id = 0 and the" + msg);
            }

            if (deviceId > 0 && deviceIsIdentifyableByCustomParam)
            {
                throw new ArgumentException("VocomII ClientConnect failed! Device id != 0 but the" + msg);
            }

            var resultCode = Vocom2Carrier.VCOMII32Dll.ClientConnect(0, deviceId, protocol, txBufferSize,
                rcvBufferSize, isAppPacketizingIncomingMsgs);
            log.privateLog.Trace("ClientConnect Ret = {0}", resultCode);

            // Only results 0 to 127 are client ids. A result such as -1 or 128 is treated as an
            // error code, and its text is looked up for the exception.
            if (resultCode < 0 || resultCode > 127)
            {
                GetErrorMsg(resultCode, out var description);

                return new Rp1210Exception(Rp1210Function.ClientConnect, resultCode, this, description);
            }

            // ISO13400 protocol strings get the DoIP carrier and all others the plain carrier; the
            // check is case-sensitive.
            if (protocol.StartsWith("ISO13400") && DoIPAvailable(connection) )
            {
                connection = new Vocom2DoipCarrier(resultCode, this);
            }
            else
            {
                connection = new Vocom2Carrier(resultCode, this);
            }

            return null;
        }
    }

    /// <summary>
    /// Matching is a case-sensitive substring test, so "serialnumber" does not count. The out
    /// message describes whichever case applies, for use in TryClientConnect's errors.
    /// </summary>
    private bool VerifyProtocolStringContainsReqCustomParams(string protocol, out string msg)
    {
        msg = "protocol string contains one or more custom parameters 'SerialNumber', " +
              "'IPv4Addr', " +
              "'IPv6Addr' or " +
              "'DeviceName' ";
        bool containsCustomParameter = 
            protocol.Contains("SerialNumber") || 
            protocol.Contains("IPv4Addr") || 
            protocol.Contains("IPv6Addr") || 
            protocol.Contains("DeviceName");
        if (!containsCustomParameter)
        {
            msg = "protocol string does NOT contain any of the required custom parameters 'SerialNumber', " +
                  "'IPv4Addr', " +
                  "'IPv6Addr' or " +
                  "'DeviceName' ";
        }
        return containsCustomParameter;
    }

    /// <summary>
    /// Returns true for any input, so every ISO13400 protocol string gets the DoIP carrier.
    /// </summary>
    public bool DoIPAvailable(IRp1210Connection connection)
    {
        return true;
    }

    /// <summary>
    /// Connects and disconnects at once to test reachability. It skips the device id and parameter
    /// validation and logging that TryClientConnect performs.
    /// </summary>
    internal override Exception TryPingAdapter(short deviceId, string protocol, int txBufferSize, int rcvBufferSize,
        short isAppPacketizingIncomingMsgs)
    {
        log.privateLog.Trace("ClientConnect deviceId= {0}, protocol = {1} , tx/rxBuffer = {2}/{3}", deviceId, protocol, txBufferSize, rcvBufferSize);

        var resultCode = Vocom2Carrier.VCOMII32Dll.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs);
        if (resultCode < 0 || resultCode > 127)
        {
            GetErrorMsg(resultCode, out var description);
            return new Rp1210Exception(Rp1210Function.ClientConnect, resultCode, this, description);
        }

        // Only reached with a valid client id, so the ping leaves no client open.
        Vocom2Carrier.VCOMII32Dll.ClientDisconnect(resultCode);
        return null;
    }

    #endregion IRp1210Driver

    #region IDoipAdapter

    /// <summary>
    /// Borrows the IPv4 UDP listener connection for one command. StartUdpListener throws if an IPv4
    /// listener is already running, so this fails while one is open.
    /// </summary>
    public DoipConfiguration GetDoipConfiguration()
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            return GetDoipConfiguration(connection);
        }
    }

    /// <summary>
    /// Results below 127 are the configuration value itself; 127 and above are treated as error
    /// codes.
    /// </summary>
    public DoipConfiguration GetDoipConfiguration(IConnection connection)
    {
        if (connection.Info.Carrier is Vocom2Carrier rp1210Connection && connection.Adapter.Equals(this))
        {
            var retVal = rp1210Connection.SendCommand((short)DoipCommands.GetDoipConfiguration, Array.Empty<byte>(), 0);

            if (retVal < 127)
            {
                return (DoipConfiguration)retVal;
            }

            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)retVal, rp1210Connection, this);
        }

        throw new ConnectionException("The connection does not belong to this adapter.");
    }

    public void SetDoipConfiguration(DoipConfiguration configuration)
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            SetDoipConfiguration(connection, configuration);
        }
    }

    /// <summary>
    /// Maps the configuration to the driver's 0-based value by subtracting 1. For example, value 2
    /// is sent as byte 1; only values 1 to 3 pass the range check.
    /// </summary>
    public void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration)
    {
        Vocom2Carrier rp1210Connection = connection.Info.Carrier as Vocom2Carrier ?? throw new ConnectionException("Wrong type of connection");
        int configurationValue = (int)configuration - 1;

        if (configurationValue < 0 || configurationValue > 2) // Valid values for this command is 0-2
            throw new ArgumentOutOfRangeException(nameof(configuration), configuration, "Valid values are: NoEthernet, EthernetConfigurationA and EthernetConfigurationB.");

        var data = new[] { (byte)configurationValue };

        var result = rp1210Connection.SendCommand((short)DoipCommands.SetDoipConfiguration, data, 1);
        if (result != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);
    }

    /// <summary>
    /// Returns the real activation line state, from 1939 pin D or 13400 pin 8, not the state of any buffer or temporary override.
    /// </summary>
    /// <returns></returns>
    public ActivationLineState GetActivationLine()
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            return GetActivationLine(connection);
        }
    }

    /// <summary>
    /// Returns the real activation line state, from 1939 pin D or 13400 pin 8, not the state of any buffer or temporary override.
    /// </summary>
    /// <param name="connection"></param>
    /// <returns></returns>
    /// <exception cref="ConnectionException"></exception>
    /// <exception cref="Rp1210Exception"></exception>
    public ActivationLineState GetActivationLine(IConnection connection)
    {
        // 0 and 1 are the only valid results; every other value is thrown as an error code.
        if (connection.Info.Carrier is not Vocom2Carrier rp1210Connection)
            throw new ConnectionException("Wrong type of connection");

        var commandResult = rp1210Connection.SendCommand((short)DoipCommands.GetDoipActivationLine, Array.Empty<byte>(), 0);
        if (commandResult == 0)
            return ActivationLineState.Inactive;

        if (commandResult == 1)
            return ActivationLineState.Active;

        throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)commandResult, rp1210Connection, this);
    }

    public void SetActivationLine(ActivationLineState state)
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            SetActivationLine(connection, state);
        }
    }

    /// <summary>
    /// The enum's numeric value is sent unchanged as the single payload byte.
    /// </summary>
    public void SetActivationLine(IConnection connection, ActivationLineState state)
    {
        Vocom2Carrier rp1210Connection = connection.Info.Carrier as Vocom2Carrier ?? throw new ConnectionException("Wrong type of connection");
        var data = new[] { (byte)state };

        var result = rp1210Connection.SendCommand((short)DoipCommands.SetDoipActivationLine, data, 1);
        if (result != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);
    }

    public IPAddress GetIpAddress()
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            return GetIpAddress(connection);
        }
    }

    /// <summary>
    /// Asks for the address as text in a 40-byte buffer, which the driver overwrites.
    /// </summary>
    public IPAddress GetIpAddress(IConnection connection)
    {
        Vocom2Carrier rp1210Connection = connection.Info.Carrier as Vocom2Carrier ?? throw new ConnectionException("Wrong type of connection");
        byte[] data = new byte[40];
        data[0] = 0;
        var result = rp1210Connection.SendCommand((short)DoipCommands.GetDoipIpAddress, data, (short)data.Length);

        if (result != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);

        // Latin-1 maps each byte to one character. Trimming 0x01 and NUL characters from both ends
        // leaves only the address text for parsing.
        string ipAddress = Encoding.Latin1.GetString(data).Trim(['\x1', '\0']);
        // Text that does not parse as an IP address raises a plain Exception that includes the
        // returned text.
        if (!IPAddress.TryParse(ipAddress, out IPAddress ipa))
            throw new Exception("Adapter returned strange ip address: " + ipAddress);

        return ipa;
    }

    public void SetIpAddress(IPAddress ipAddress)
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            SetIpAddress(connection, ipAddress);
        }
    }

    /// <summary>
    /// Builds a static-address assignment from the default configuration by switching off dynamic
    /// addressing, APIPA and the DHCP server, then writes it with SetDoipIpAssignment.
    /// </summary>
    public void SetIpAddress(IConnection connection, IPAddress ipAddress)
    {
        VocomIIDoipIpAssignmentConfiguration current = VocomIIDoipIpAssignmentConfiguration.DefaultConfig;

        current.StaticIp = ipAddress;
        current.DynamicIp = false;
        current.APIPA = false;
        current.DHCPServer = false;
        SetDoipIpAssignment(connection, current);
    }

    public string ToString(IpVersion ipVersion)
    {
        return ToString();
    }

    /// <summary>
    /// Shows the device id when it is positive, otherwise the identifying parameter. For example,
    /// Name "A" with id 3 gives "A(3)".
    /// </summary>
    public override string ToString()
    {
        if (DeviceId > 0) return string.Format("{0}({1})", Name, DeviceId);
        else return string.Format("{0}({1})", Name, idParameterValue);
    }

    #region EventToBeImplemented

    /// <summary>
    /// Reports the adapter as not being a DoIP entity itself.
    /// </summary>
    public bool IsDoipEntity => false;

    event UdpReceiveHandler? IDoipAdapter.UdpReceived
    {
        add => UdpReceived += value;
        remove => UdpReceived -= value;
    }

    private event UdpReceiveHandler? UdpReceived;

    /// <summary>
    /// Passed to the UDP factory as the receive callback, so messages from every listener reach
    /// subscribers of the interface event.
    /// </summary>
    private void ReceivedUdpMessageRaise(IDoipAdapter sender, DoipReceivedMessage message)
    {
        UdpReceived?.Invoke(sender, message);
        return;
    }

    #endregion EventToBeImplemented

    /// <summary>
    /// Creates and records one listener per IP version under the lock, and subscribes to its Closed
    /// event so that the entry is dropped when it closes. The caller owns and disposes the returned
    /// connection.
    /// </summary>
    public IConnection StartUdpListener(IpVersion ipVersion)
    {
        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            // A second start for the same IP version is logged and thrown instead of replacing the
            // live listener.
            if (udpConnectionPerIpVersion.ContainsKey(ipVersion))
                throw log.Error(new Exception("UDP listener already started."));


            udpConnectionPerIpVersion[ipVersion] = UdpConnectionFactory.Connect(ipVersion, this, ReceivedUdpMessageRaise);
            udpConnectionPerIpVersion[ipVersion].connection.Closed += Connection_Closed;
            return udpConnectionPerIpVersion[ipVersion].connection;
        }
    }

    /// <summary>
    /// Runs without taking the lock and removes only the first entry whose connection matches;
    /// unknown connections change nothing.
    /// </summary>
    private void Connection_Closed(IConnection? connection)
    {
        foreach (var udpConnectionPerIp in udpConnectionPerIpVersion)
        {
            if (udpConnectionPerIp.Value.connection == connection)
            {
                udpConnectionPerIpVersion.Remove(udpConnectionPerIp.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Closes every listener and empties the dictionary under the lock.
    /// </summary>
    public void CloseUdp()
    {
        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            // Iterates over a copy, so removals that Connection_Closed may make while connections
            // close do not affect this loop.
            foreach(var connection in new List<UdpConnection>(udpConnectionPerIpVersion.Values))
            {
                connection.Close();
            }

            udpConnectionPerIpVersion.Clear();
        }
    }

    /// <summary>
    /// Closes and removes only the listener for the given version; a missing or null entry is a
    /// no-op.
    /// </summary>
    public void CloseUdp(IpVersion ipVersion)
    {
        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (udpConnectionPerIpVersion.TryGetValue(ipVersion, out var udp) && udp != null)
            {
                udp.Close();
                udpConnectionPerIpVersion.Remove(ipVersion);
            }
        }
    }

    /// <summary>
    /// IPv6 requests return without doing anything. IPv4 requires a started listener and broadcasts
    /// a vehicle identification request through it.
    /// </summary>
    public void RequestVehicleIdentification(IpVersion ipVersion)
    {
        if (ipVersion == IpVersion.V6)
        {
            return;
        }

        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out var udp))
                throw new Exception("UDP listener not started.");

            var vehicleIdentificationRequest = new VehicleIdentificationRequest();
            var ip = GetMultiCastEndPoint(ipVersion);
            udp.Handler.SendMessage(vehicleIdentificationRequest.Bytes, ip.Address);
        }
    }

    /// <summary>
    /// Gives the limited-broadcast address on the DoIP port 13400 for IPv4 and null for IPv6. Every
    /// caller returns early for IPv6, so the null is never used.
    /// </summary>
    private IPEndPoint GetMultiCastEndPoint(IpVersion ipVersion)
    {
        if (ipVersion == IpVersion.V6)
        {
            return null;
        }

        return new IPEndPoint(IPAddress.Broadcast, 13400);
    }

    /// <summary>
    /// Sends an entity status request to one IPv4 address through the IPv4 listener; a missing
    /// listener throws.
    /// </summary>
    public void RequestEntityStatus(IPAddress ipAddress)
    {
        if (ipAddress.AddressFamily != AddressFamily.InterNetwork)
        {
            // only supporting ipv4 DoIp device.
            // User verification of this situation is needed separate from this method!
            return;
        }

        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (!udpConnectionPerIpVersion.TryGetValue(IpVersion.V4, out var udp))
                throw new Exception("UDP listener not started.");

            var entityStatusRequest = new DoipEntityStatusRequest();
            var ip = new IPEndPoint(ipAddress, 13400);
            udp.Handler.SendMessage(entityStatusRequest.Bytes, ip.Address);
        }
    }

    /// <summary>
    /// Sends a diagnostic power mode request to one IPv4 address through the IPv4 listener; a
    /// missing listener throws.
    /// </summary>
    public void RequestPowerMode(IPAddress ipAddress)
    {
        if (ipAddress.AddressFamily != AddressFamily.InterNetwork)
        {
            // only supporting ipv4 DoIp device.
            // User verification of this situation is needed separate from this method!
            return;
        }

        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (!udpConnectionPerIpVersion.TryGetValue(IpVersion.V4, out var udp))
                throw new Exception("UDP listener not started.");

            var powerModeInfoRequest = new DiagnosticPowerModeInformationRequest();
            var ip = new IPEndPoint(ipAddress, 13400);
            udp.Handler.SendMessage(powerModeInfoRequest.Bytes, ip.Address);
        }
    }

    /// <summary>
    /// Same broadcast path as RequestVehicleIdentification, with the request filtered by entity id.
    /// </summary>
    public void RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid)
    {
        if (ipVersion == IpVersion.V6)
        {
            return;
        }

        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out var udp))
                throw new Exception("UDP listener not started.");

            var request = new VehicleIdentificationRequestWithEid(eid);
            var ip = GetMultiCastEndPoint(ipVersion);
            udp.Handler.SendMessage(request.Bytes, ip.Address);
        }
    }

    /// <summary>
    /// Same broadcast path as RequestVehicleIdentification, with the request filtered by VIN.
    /// </summary>
    public void RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin)
    {
        if (ipVersion == IpVersion.V6)
        {
            return;
        }

        using (_lockUdpConnectionPerIpVersion.EnterScope())
        {
            if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out var udp))
                throw new Exception("UDP listener not started.");

            var request = new VehicleIdentificationRequestWithVin(vin);
            var ip = GetMultiCastEndPoint(ipVersion);
            udp.Handler.SendMessage(request.Bytes, ip.Address);
        }
    }

    [Obsolete("Not Supported, Implemented due to interface")]
    public void RequestVehicleIdentification(IPAddress ipAddress)
    {
        throw new NotSupportedException("Not Supported, Implemented due to interface");
    }

    #endregion IDoipAdapter

    #region IAdapterWithEOL

    /// <summary>
    /// Does nothing when the carrier does not implement IConnectionWithEol.
    /// </summary>
    public void SetEolOn(IConnection connection)
    {
        if (connection.Info.Carrier is IConnectionWithEol eolConnection)
            eolConnection.SetEolOn();
    }

    public void SetEolOff(IConnection connection)
    {
        if (connection.Info.Carrier is IConnectionWithEol eolConnection)
            eolConnection.SetEolOff();
    }

    #endregion IAdapterWithEOL

    #region IVocom2

    /// <summary>
    /// To read the firmware version of the VocomII or VocomII Pro
    /// The format of the version string is XXXZQQQQ where XXX are digits denoting the firmware version, Z is a character identifying the type of firmware and QQQQ repeats the firmware version.
    /// </summary>
    /// <param name="connection"></param>
    /// <returns></returns>
    public string GetFirmwareVersion(IConnection connection)
    {
        // Returns the third version string reported by the carrier, or an empty string for other
        // carrier types.
        if (connection.Info.Carrier is Vocom2Carrier rp1210Connection)
        {
            rp1210Connection.ReadDetailedVersion(out _, out _, out string reportedVersion);
            return reportedVersion;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the second version string reported by the carrier; a null Info also gives an empty
    /// string.
    /// </summary>
    public string GetDllFileVersion(IConnection connection)
    {
        if (connection.Info?.Carrier is Vocom2Carrier rp1210Connection)
        {
            rp1210Connection.ReadDetailedVersion(out _, out string reportedVersion, out _);
            return reportedVersion;
        }
        return string.Empty;
    }

    /// <summary>
    /// First payload byte of the generic driver command, selecting which IO or EOL operation the
    /// driver performs.
    /// </summary>
    public enum GenericCommands
    {
        RP1210_GDC_SET_EOL_STATE = 1,
        RP1210_SET_DIGITAL_OUTPUT = 2, // VocomII - IO_Protocol
        RP1210_GET_DIGITAL_INPUT = 4   // VocomII - IO_Protocol
    }

    /// <summary>
    /// Sends a 7-byte generic command: request code, pin, state and the timeout as four big-endian
    /// bytes. For example, pin X set on with timeout 1000 gives 02 01 01 00 00 03 E8.
    /// </summary>
    public void SetIoOutput(IoOutput pin, bool state, uint timeout, IConnection connection)
    {
        if (connection == null)
        {
            throw new ArgumentException("Connection cant be null.");
        }
        if (connection.Info.Carrier is not Vocom2Carrier rp1210connection)
        {
            throw new ArgumentException("Wrong type of connection.");
        }

        // Refuses connections opened by another adapter instance, even when their carrier type
        // matches.
        if (connection.Adapter != this)
        {
            throw new ArgumentException("Connection must be created from this ");
        }

        var bytes = new List<byte>() { (byte)GenericCommands.RP1210_SET_DIGITAL_OUTPUT, (byte)pin, (byte)(state ? 1 : 0) };
        BitConverterEx.AddBytesToListBigEndian(bytes, timeout, 4);

        var data = bytes.ToArray();

        var result = rp1210connection.SendCommand((short)RP1210_GENERIC_DRIVER_COMMAND, data, (short)data.Length);

        if (result != 0)
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210connection, this);
    }

    /// <summary>
    /// Sends the digital-input request in a 4-byte buffer and reads the same array back as the
    /// reply. Byte 0 holds the request code and bytes 1 to 3 the input states.
    /// </summary>
    public IoInput ReadIoInputs(IConnection connection)
    {
        if (connection == null)
        {
            throw new ArgumentException("Connection cant be null.");
        }
        if (connection.Info.Carrier is not Vocom2Carrier rp1210connection)
        {
            throw new ArgumentException("Wrong type of connection.");
        }

        if (connection.Adapter != this)
        {
            throw new ArgumentException("Connection must be created from this ");
        }

        byte[] data = new byte[] { (byte)GenericCommands.RP1210_GET_DIGITAL_INPUT, 0, 0, 00 };
        var status = rp1210connection.SendCommand((short)RP1210_GENERIC_DRIVER_COMMAND, data, (short)data.Length);

        if (status != 0)
        {
            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, rp1210connection, this);
        }

        // Wraps the buffer the driver filled, without copying it.
        return new IoInput(data);
    }

    /// <summary>
    /// Opens the IPv4 UDP listener connection, checks that it belongs to this adapter and sends the
    /// detect command with no payload. Any nonzero status throws, and the connection is disposed on
    /// every path.
    /// </summary>
    public void TriggerDoipDetect()
    {
        using (IConnection connection = StartUdpListener(IpVersion.V4))
        {
            if (connection.Info.Carrier is not Vocom2Carrier rp1210Connection || !connection.Adapter.Equals(this))
                throw new ConnectionException("The connection does not belong to this adapter.");

            var data = Array.Empty<byte>();
            var result = rp1210Connection.SendCommand((short)DoipCommands.TriggerDoipDetect, data, (short)data.Length);
            if (result == 0)
                return;

            throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)result, rp1210Connection, this);
        }
    }

    #endregion
}
