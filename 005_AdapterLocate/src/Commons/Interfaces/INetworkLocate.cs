using Dordera.ProdCom.Types.Model.Device;
using System;
using System.Collections.Generic;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// Finds wireless devices over mDNS and converts the replies to TInfo. Implementations must be
/// disposed.
/// </summary>
public interface INetworkLocate<TInfo> : IDisposable
{
  /// <summary>
  /// クライアントアダプター情報の確認リクエストAPIを呼び出します。
  /// </summary>
  /// <returns>クライアントアダプター情報のリスト。</returns>
  IList<IMulticastDnsHost> GetWirelessDeviceList();

  /// <summary>
  /// 受信データを<see cref="IAdapterInfo"/>に変換。
  /// </summary>
  /// <param name="responses">受信データ。</param>
  /// <returns>変換データ。</returns>
  IReadOnlyList<TInfo> ProcessBonjourDevices(IList<IMulticastDnsHost> responses);
}
