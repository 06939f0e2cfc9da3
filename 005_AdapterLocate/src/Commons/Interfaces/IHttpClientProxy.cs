/*
 * Abstraction over an HTTP POST that returns the response message, used in place of HttpClient
 * directly.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace AdapterLocate.Commons.Interfaces;

public interface IHttpClientProxy
{
    Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content);
}
