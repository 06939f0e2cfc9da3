/*
 * Sends HTTP POSTs through one HttpClient held for the life of each instance; a static constructor
 * first turns off ServicePointManager.Expect100Continue for the whole process.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AdapterLocate.Commons.Interfaces;

namespace AdapterLocate.Commons.Services;

public class HttpClientProxy : IHttpClientProxy
{
    static HttpClientProxy()
    {
        ServicePointManager.Expect100Continue = false;
    }

    private readonly HttpClient httpClient = new HttpClient();

    public async Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content)
        => await this.httpClient.PostAsync(requestUri, content);
}
