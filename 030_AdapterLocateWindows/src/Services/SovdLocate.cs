/*
 * Turns multicast DNS host responses into SOVD device records, with discovery handled by the
 * network locate base class around a SOVD protocol instance. Each response is read through its
 * announced properties: the access URL is required, while identification, vin and chassis id are
 * optional and stay null when absent. Kept records take the host's IP address and port as given.
 */
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Commons.Models;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Node;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace AdapterLocate.Windows.Services;

public class SovdLocate : NetworkLocateBase<ISovdNetworkProtocol, ISovdInfo>, ISovdLocate
{
    private const string ServiceNamePropertyName = "identification";
    
    #region DiagServerConstants

    private const string ChassisPropertyName = "chassisid";

#endregion    

    #region OpdsConstants
    private const string BaseUrlPropertyName = "accessurl";
    private const string VinPropertyName = "vin";
    #endregion

    public SovdLocate([FromKeyedServices("prodCom")] ILogger logger) : base(new SovdNetworkProtocol(), logger)
    {
    }

    public override IReadOnlyList<ISovdInfo> ProcessBonjourDevices(IList<IMulticastDnsHost> responses)
    {
        // The capacity assumes every response has an access URL; skipped responses just leave it
        // unused.
        List<ISovdInfo> result = new(responses.Count);

        foreach (var dnsRecord in responses)
        {
            // A response without an access URL produces no record, so the result can hold fewer
            // entries than there were responses.
            if (!dnsRecord.Properties.TryGetValue(BaseUrlPropertyName, out var baseUrl)) continue;
            dnsRecord.Properties.TryGetValue(ServiceNamePropertyName, out var serviceName);
            dnsRecord.Properties.TryGetValue(VinPropertyName, out var vin);
            dnsRecord.Properties.TryGetValue(ChassisPropertyName, out var chassisId);
            
            // A 16-character chassis id is the 11-character chassis and the 5-character make; any
            // other length is kept as announced, including null or blank, with no make.
            string? make = null;
            if (!string.IsNullOrWhiteSpace(chassisId) && chassisId.Length == 16)
            {
                make = chassisId[^5..];
                chassisId = chassisId.AsSpan().Slice(0, chassisId.Length -5).ToString();
            }

            result.Add(new SovdInfo()
            {
                PhysicalId = serviceName,
                IpAddress = dnsRecord.IPAddress,
                ProductIdentifier = new ProductIdentifier
                {
                    ChassisIdentifier = (ChassisIdentifier)chassisId,
                    Vin = vin,
                    Make = make
                },
                AccessUrl = baseUrl,
                Port = (int)dnsRecord.Port

            });
        }

        return result;
    }

    ~SovdLocate()
    {
        // Passing false follows the dispose pattern for a call made from the finalizer rather than
        // from Dispose().
        Dispose(false);
    }
}
