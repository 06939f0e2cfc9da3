namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// 接続プロトコル定義情報のインターフェース定義
/// </summary>
public interface INetworkProtocol
{
  /// <summary>
  /// プロトコル文字列。
  /// </summary>
  string Protocol { get; }
}
