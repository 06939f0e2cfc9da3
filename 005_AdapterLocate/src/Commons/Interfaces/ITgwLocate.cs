using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// Finds TGW adapters announced over multicast DNS.
/// </summary>
public interface ITgwLocate : INetworkLocate<IVocom2Info>
{
}
