namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// TGW接続プロトコル定義情報のインターフェース定義
/// </summary>
public interface ITgwNetworkProtocol : INetworkProtocol
{
}
