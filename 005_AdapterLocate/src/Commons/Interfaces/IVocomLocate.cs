using Dordera.ProdCom.Types.Model.Device;
using System;
using System.Collections.Generic;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// クライアントアダプター検出サービスのインターフェース定義
/// </summary>
public interface IVocomLocate : IDisposable
{
    /// <summary>
    /// クライアントアダプター情報の確認リクエストAPIを呼び出します。
    /// </summary>
    /// <returns>クライアントアダプター情報のリスト。</returns>
    IReadOnlyList<IAdapterInfo> GetDeviceListEx();

    /// <summary>
    /// クライアントアダプター情報取得リクエストを呼び出します。
    /// </summary>
    /// <param name="ipAddress">IPアドレス。</param>
    /// <returns>クライアントアダプター情報</returns>
    IVocom2Info GetDeviceInfo(string ipAddress);
}
