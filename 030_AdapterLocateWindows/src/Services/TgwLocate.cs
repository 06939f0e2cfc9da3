/*
 * Turns every multicast DNS host response into a TGW Vocom2 record, with discovery handled by the
 * network locate base class around a TGW protocol instance. No property is checked, so each
 * response yields exactly one record, named by the host's display name, with no authentication and
 * an idle status.
 */
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Commons.Models;
using Dordera.ProdCom.Types.Model.Device;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace AdapterLocate.Windows.Services;

public class TgwLocate : NetworkLocateBase<ITgwNetworkProtocol, IVocom2Info>, ITgwLocate
{
    public TgwLocate([FromKeyedServices("prodCom")] ILogger logger) : base(new TgwNetworkProtocol(), logger)
    {
    }

    public override IReadOnlyList<IVocom2Info> ProcessBonjourDevices(IList<IMulticastDnsHost> responses)
    {
        var result = new List<IVocom2Info>();

        foreach (var dnsRecord in responses)
        {
            result.Add(new Vocom2Info
            {
                DeviceName = dnsRecord.DisplayName,
                IpAddress = dnsRecord.IPAddress,
                DeviceVariant = Vocom2Type.Tgw,
                AuthenticationMethod = AuthenticationMethod.None,
                DeviceStatus = VocomStatus.Idle
            });
        }

        return result;
    }

    ~TgwLocate()
    {
        Dispose(false);
    }
}
