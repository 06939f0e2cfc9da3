using AdapterLocate.Commons.Services;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models.Rp1210;
using AdapterLocate.Windows.Services;
using Dordera.ProdCom.Types.Model.Device;
using Xunit;

namespace Tests.AdapterLocateWindows;

public class Rp1210LocateTests
{
    /// <summary>
    /// NOTHERE has no INI file, so each test expects a single vendor.
    /// </summary>
    private const string ListIni = "[RP1210Support]\r\nAPIImplementations=ACME32, NOTHERE\r\n";

    /// <summary>
    /// {0} takes the AutoDetectCapable value. The line starting with ';' sits between sections and
    /// must not break parsing.
    /// </summary>
    private const string VendorIni =
        "[VendorInformation]\r\nName=Acme Link\r\nAutoDetectCapable={0}\r\nRP1210=C\r\nCANFormatsSupported=4,5\r\n" +
        "Devices=1,2\r\nProtocols=1\r\n" +
        "[DeviceInformation1]\r\nDeviceID=1\r\nDeviceDescription=Acme USB\r\nMultiCANChannels=2\r\n" +
        "; second device\r\n[DeviceInformation2]\r\nDeviceID=2\r\nDeviceDescription=Acme WLAN\r\n" +
        "[ProtocolInformation1]\r\nProtocolString=J1939\r\nProtocolSpeed=250,500\r\nDevices=1,2\r\n";

    [Fact]
    public void ListAdapters_ReadsTheVendorsOfTheRp1210Listing()
    {
        // With AutoDetectCapable=no, UnusedFactory throws if a driver is created, so all listed
        // devices are kept without probing.
        var files = new InMemoryFiles(string.Format(VendorIni, "no"));

        using var locate = new Rp1210Locate(new Rp1210Observable(new Rp1210FileReader(files), new JsonSerializer(), new UnusedFactory()));

        var vendor = Assert.IsAssignableFrom<IGenericRp1210Info>(Assert.Single(locate.ListAdapters()));
        Assert.Equal("ACME32", vendor.Rp1210Name);
        Assert.Equal("Acme Link", vendor.Name);
        Assert.Equal("C", vendor.Rp1210);
        Assert.False(vendor.AutoDetectCapable);
        Assert.Equal(new[] { 4, 5 }, vendor.CanFormatsSupported);
        Assert.Equal(new[] { "Acme USB", "Acme WLAN" }, vendor.Devices.Select(d => d.DeviceDescription));
        Assert.Equal(2, vendor.Devices[0].MultiCanChannels);
        var protocol = Assert.Single(vendor.Protocols);
        Assert.Equal(1, protocol.ProtocolId);
        Assert.Equal("J1939", protocol.ProtocolString);
        Assert.Equal(new[] { 1, 2 }, protocol.Devices);
    }

    [Fact]
    public async Task ListAdapters_KeepsOnlyTheDevicesThatAnAutoDetectingDriverConnects()
    {
        var files = new InMemoryFiles(string.Format(VendorIni, "yes"));
        // Only device 2 connects. Device 1 is dropped, but the J1939 protocol stays because its
        // Devices line includes 2.
        var factory = new ConnectingFactory(connectingDeviceId: 2);

        using var locate = new Rp1210Locate(new Rp1210Observable(new Rp1210FileReader(files), new JsonSerializer(), factory));

        // The driver is probed once a second.
        var deadline = DateTime.UtcNow.AddSeconds(10);
        // Probing runs in the background, so the test polls until the vendor appears, for at most
        // 10 seconds.
        while (locate.ListAdapters().Count == 0 && DateTime.UtcNow < deadline)
        {
            await Task.Delay(100);
        }

        var vendor = Assert.IsAssignableFrom<IGenericRp1210Info>(Assert.Single(locate.ListAdapters()));
        Assert.Equal("Acme WLAN", Assert.Single(vendor.Devices).DeviceDescription);
        Assert.Equal("J1939", Assert.Single(vendor.Protocols).ProtocolString);
        // The driver is loaded from the system directory as the listed name plus .dll.
        Assert.Equal(Environment.SystemDirectory + @"\ACME32.dll", factory.FileName);
    }

    /// <summary>
    /// The Windows folder of a machine with one vendor installed; the second listed vendor has no
    /// INI file.
    /// </summary>
    private sealed class InMemoryFiles(string vendorIni) : IFileService
    {
        /// <summary>
        /// Keys ignore case because the listing file is named in upper case and the vendor file in
        /// lower case. The reader is expected to look under C:\Windows.
        /// </summary>
        private readonly Dictionary<string, string> files = new(StringComparer.OrdinalIgnoreCase)
        {
            [@"C:\Windows\RP121032.INI"] = ListIni,
            [@"C:\Windows\ACME32.ini"] = vendorIni,
        };

        public bool FileExists(string fileLocation) => files.ContainsKey(fileLocation);

        public string ReadTextFile(string fileLocation) => files[fileLocation];

        /// <summary>
        /// Joins with a backslash so the lookups match the keys above.
        /// </summary>
        public string JoinPaths(params string[] paths) => string.Join('\\', paths);
    }

    private sealed class UnusedFactory : IRp1210ServiceFactory
    {
        public IRp1210Service CreateRp1210Service(string fileName) => throw new InvalidOperationException();
    }

    private sealed class ConnectingFactory(int connectingDeviceId) : IRp1210ServiceFactory
    {
        public string? FileName { get; private set; }

        public IRp1210Service CreateRp1210Service(string fileName)
        {
            FileName = fileName;
            return new Driver(connectingDeviceId);
        }
    }

    /// <summary>
    /// A driver with one device attached: connecting to any other device id fails.
    /// </summary>
    private sealed class Driver(int connectingDeviceId) : IRp1210Service
    {
        /// <summary>
        /// All calls except connect and disconnect throw, so the probe may only connect and
        /// disconnect.
        /// </summary>
        public ClientConnectResponse ClientConnect(ClientConnectRequest request)
            => request.DeviceId == connectingDeviceId
                ? new ClientConnectResponse(1)
                : new ClientConnectResponse(new Error(Rp1210Result.ERR_INVALID_DEVICE));

        public ClientDisconnectResponse ClientDisconnect(ClientDisconnectRequest request) => new();

        public SendMessageResponse SendMessage(SendMessageRequest request) => throw new NotSupportedException();

        public ReadMessageResponse ReadMessage(ReadMessageRequest request) => throw new NotSupportedException();

        public SendCommandResponse SendCommand(SendCommandRequest request) => throw new NotSupportedException();

        public ReadVersionResponse ReadVersion(ReadVersionRequest request) => throw new NotSupportedException();

        public ReadDetailedVersionResponse ReadDetailedVersion(ReadDetailedVersionRequest request) => throw new NotSupportedException();

        public GetHardwareStatusResponse GetHardwareStatus(GetHardwareStatusRequest request) => throw new NotSupportedException();

        public GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request) => throw new NotSupportedException();

        public GetLastErrorMessageResponse GetLastErrorMessage(GetLastErrorMessageRequest request) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }
}
