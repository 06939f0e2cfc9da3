using System.Collections.Generic;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// One device found through multicast DNS, with its address, its port and the properties it
/// advertises.
/// </summary>
public interface IMulticastDnsHost
{
  /// <summary>
  /// 列挙後、ユーザが任意に設定する表示名。
  /// </summary>
  public string DisplayName { get; }

  /// <summary>
  /// 機器のIPアドレス。
  /// </summary>
  public string IPAddress { get; }

  /// <summary>
  /// 機器のポート。
  /// </summary>
  public ushort Port { get; }

  /// <summary>
  /// 機器が持つ任意の属性情報。
  /// </summary>
  public IReadOnlyDictionary<string, string> Properties { get; }
}
