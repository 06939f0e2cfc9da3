/*
 * Adapter contract for token authentication. Implementers supply the certificate callback and the
 * token source. The interface itself provides a default builder for the raw HTTP request, which a
 * class reaches only through an ITokenAuthServiceAdapter reference.
 */
using System.Net;
using System.Net.Security;
using System.Text;

namespace Torronix.ApciPlus.AuthService.Token
{
    public interface ITokenAuthServiceAdapter
    {
        RemoteCertificateValidationCallback GetCertificateValidationCallback();

        Task<string> GetAuthTokenCallBackAsync();

        public byte[] GetAuthRequestBytes(string token, string ipAddress)
        {
            var request = new StringBuilder();
            request.Append("POST / HTTP/1.1\r\n");
            request.Append($"Host: {ipAddress.ToString()}\r\n");
            request.Append($"Authorization: Bearer {token}\r\n");
            request.Append($"\r\n");
            return Encoding.ASCII.GetBytes(request.ToString());
        }
    }
}
