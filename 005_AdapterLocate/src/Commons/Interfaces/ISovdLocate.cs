using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// Finds SOVD servers announced over multicast DNS.
/// </summary>
public interface ISovdLocate : INetworkLocate<ISovdInfo>
{
}
