/*
 * Base for adapter-locating services: derived classes supply discovery through GetDeviceListEx,
 * while GetDeviceInfo asks one adapter for its status over HTTP and parses the reply with the
 * injected ISlpParser. Both dependencies are required at construction, and Dispose forwards to an
 * overridable Dispose(bool) hook that is empty here.
 */
using AdapterLocate.Commons.Interfaces;
using Dordera.ProdCom.Types.Model.Device;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace AdapterLocate.Commons.Services;
public abstract class VocomLocateBase : IVocomLocate
{
    private readonly IHttpClientProxy httpClientProxy;

    /// <summary>
    /// Available to derived classes for parsing adapter data with the same parser.
    /// </summary>
    protected ISlpParser SlpParser { get; private set; }

    /// <summary>
    /// The instance constructor.
    /// </summary>
    protected VocomLocateBase(ISlpParser slpParser, IHttpClientProxy httpClientProxy)
    {
        this.SlpParser = slpParser ?? throw new ArgumentNullException(nameof(slpParser));
        this.httpClientProxy = httpClientProxy ?? throw new ArgumentNullException(nameof(httpClientProxy));
    }

    /// <summary>
    /// クライアントアダプター情報の確認リクエストAPIを呼び出します。
    /// </summary>
    /// <returns>クライアントアダプター情報のリスト。</returns>
    public abstract IReadOnlyList<IAdapterInfo> GetDeviceListEx();

    /// <summary>
    /// クライアントアダプター情報取得リクエストを呼び出します。
    /// </summary>
    /// <param name="ipAddress">IPアドレス。</param>
    /// <returns>クライアントアダプター情報</returns>
    public IVocom2Info GetDeviceInfo(string ipAddress)
    {
        try
        {
            var address = "";
            IPAddress ip;
            IPAddress.TryParse(ipAddress, out ip);

            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                address = "http://" + ipAddress + "/";
            }
            else
            {
                address = "http://[" + ipAddress + "]/";
            }

            var requestUrl = new Uri(address);
            var content = new StringContent("GetStatusEx", Encoding.ASCII, "text/plain");
            // Blocks the calling thread until the POST of the plain-text command GetStatusEx
            // completes.
            var response = this.httpClientProxy.PostAsync(requestUrl, content).Result;

            response.EnsureSuccessStatusCode();

            var responseResult = response.Content.ReadAsStringAsync().Result;

            // The reply must start with 202; Substring(4) then drops those three digits and one
            // separator character, so "202 (IP=...)" leaves "(IP=...)".
            if (!responseResult.StartsWith("202"))
            {
                throw new Exception("Invalid response from Vocom2. Not 202");
            }

            return this.SlpParser.Parse(responseResult.Substring(4));
        }
        catch (Exception e)
        {
            // Every failure, including a non-success HTTP status, a reply without 202 and parser
            // errors, is rethrown as a plain Exception with the original as InnerException.
            throw new Exception("Failed to call Api", e);
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
    }

    public virtual void Dispose(bool isDisposing)
    {
    }
}
