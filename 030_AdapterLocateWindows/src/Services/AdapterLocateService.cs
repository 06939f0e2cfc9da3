using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Windows.Interfaces;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Services.AdapterLocate;

namespace AdapterLocate.Windows.Services;

/// <summary>
/// Joins the locators: adapters found by the Vocom locate library, the RP1210 vendors with
/// reachable devices, and the TGW and SOVD devices announced over multicast DNS, in that order.
/// Device details are asked from a Vocom adapter by its IP address.
/// </summary>
public class AdapterLocateService : IAdapterLocate
{
    private readonly IVocomLocate vocomLocate;
    private readonly IRp1210Locate rp1210Locate;
    private readonly ITgwLocate tgwLocate;
    private readonly ISovdLocate sovdLocate;

    public AdapterLocateService(
        IVocomLocate vocomLocate,
        IRp1210Locate rp1210Locate,
        ITgwLocate tgwLocate,
        ISovdLocate sovdLocate)
    {
        this.vocomLocate = vocomLocate ?? throw new ArgumentNullException(nameof(vocomLocate));
        this.rp1210Locate = rp1210Locate ?? throw new ArgumentNullException(nameof(rp1210Locate));
        this.tgwLocate = tgwLocate ?? throw new ArgumentNullException(nameof(tgwLocate));
        this.sovdLocate = sovdLocate ?? throw new ArgumentNullException(nameof(sovdLocate));
    }

    public IReadOnlyList<IAdapterInfo> GetDeviceListEx()
    {
        var result = new List<IAdapterInfo>();

        result.AddRange(vocomLocate.GetDeviceListEx());
        result.AddRange(rp1210Locate.ListAdapters());
        result.AddRange(tgwLocate.ProcessBonjourDevices(tgwLocate.GetWirelessDeviceList()));
        result.AddRange(sovdLocate.ProcessBonjourDevices(sovdLocate.GetWirelessDeviceList()));

        return result;
    }

    public IVocom2Info GetDevice(string ipAddress)
        => vocomLocate.GetDeviceInfo(ipAddress);

    /// <summary>
    /// None of the locators holds a Wi-Fi Direct link.
    /// </summary>
    public void ConnectWiFiDirect(string macAddress)
        => throw new NotSupportedException("Wi-Fi Direct is not supported by the adapter locate service");

    public void DisconnectWiFiDirect()
        => throw new NotSupportedException("Wi-Fi Direct is not supported by the adapter locate service");
}
