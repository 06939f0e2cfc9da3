namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// SOVD接続プロトコル定義情報のインターフェース定義
/// </summary>
public interface ISovdNetworkProtocol : INetworkProtocol
{
}
