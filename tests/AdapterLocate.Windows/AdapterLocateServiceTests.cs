using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Services;
using Dordera.ProdCom.Types.Model.Device;
using Xunit;

namespace Tests.AdapterLocateWindows;

public class AdapterLocateServiceTests
{
    [Fact]
    public void GetDeviceListEx_JoinsTheVocomRp1210TgwAndSovdAdapters()
    {
        var vocom = new Vocom2Info { SerialNumber = "100234" };
        var rp1210 = new GenericRp1210Info { Rp1210Name = "ACME32" };
        var tgw = new Vocom2Info { DeviceName = "tgw" };
        var sovd = new SovdInfo { AccessUrl = "/sovd" };

        var service = new AdapterLocateService(
            new FixedLocate(vocom),
            new FixedLocate(rp1210),
            new FixedNetworkLocate<IVocom2Info>(tgw),
            new FixedNetworkLocate<ISovdInfo>(sovd));

        // The result lists the adapters in this order: Vocom, RP1210, TGW, SOVD.
        Assert.Equal(new IAdapterInfo[] { vocom, rp1210, tgw, sovd }, service.GetDeviceListEx());
    }

    /// <summary>
    /// Serves as both the Vocom and the RP1210 locator. GetDeviceInfo throws, so the test fails if
    /// the service asks for details by address.
    /// </summary>
    private sealed class FixedLocate(IAdapterInfo adapter) : IVocomLocate, IRp1210Locate
    {
        public IReadOnlyList<IAdapterInfo> GetDeviceListEx() => [adapter];

        public IReadOnlyList<IAdapterInfo> ListAdapters() => [adapter];

        public IVocom2Info GetDeviceInfo(string ipAddress) => throw new NotSupportedException();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Hands over one announced host and turns it into the given adapter.
    /// </summary>
    private sealed class FixedNetworkLocate<TInfo>(TInfo adapter) : ITgwLocate, ISovdLocate
        where TInfo : IAdapterInfo
    {
        /// <summary>
        /// One null entry: the entry is never read, but the list is not empty.
        /// </summary>
        private readonly List<IMulticastDnsHost> hosts = [null!];

        public IList<IMulticastDnsHost> GetWirelessDeviceList() => hosts;

        /// <summary>
        /// Gives the adapter only for the very list that GetWirelessDeviceList returned. This
        /// proves that the service passes the discovered hosts through unchanged.
        /// </summary>
        IReadOnlyList<IVocom2Info> INetworkLocate<IVocom2Info>.ProcessBonjourDevices(IList<IMulticastDnsHost> responses)
            => responses == hosts ? [(IVocom2Info)adapter] : [];

        IReadOnlyList<ISovdInfo> INetworkLocate<ISovdInfo>.ProcessBonjourDevices(IList<IMulticastDnsHost> responses)
            => responses == hosts ? [(ISovdInfo)adapter] : [];

        public void Dispose()
        {
        }
    }
}
