/*
 * Groups an ISO 15765 adapter protocol with its network-layer and application-layer settings
 * objects.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765Settings : IIso15765Settings
{
    public IProtocol AdapterProtocol { get; set; }

    public IIso15765NetworkLayerSettings NetworkLayerSettings { get; set; }

    public IIso15765ApplicationLayerSettings ApplicationLayerSettings { get; set; }
}
