/*
 * Serializes an AuthRespMsg in the order FromBase64 in AuthRequestReturn parses: header, signature
 * fields, nonce, certificate, OCSP response, a one-byte status, a 4-byte dt and an 8-byte
 * current_time, with every multi-byte value most significant byte first.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

public class AuthTokenSend(AuthRespMsg authRespMsg)
{
    public AuthRespMsg AuthRespMsg { get; set; } = authRespMsg;

    private byte[]? messageBytes;

    /// <summary>
    /// Rebuilds the array on every call and stores it in messageBytes. The length prefixes come
    /// from the length fields, not from the arrays, so the two must agree for a reader to find the
    /// later fields.
    /// </summary>
    public byte[] GetMessageBytes()
    {
        var output = new List<byte>();

        output.Add(AuthRespMsg.header.version);
        output.Add(AuthRespMsg.header.type);
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.header.length, 2));
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.sign_algorithm, 2));
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.sign_length, 2));
        output.AddRange(AuthRespMsg.signature);
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.nonce, 4));
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.auth_cert_length, 2));
        output.AddRange(AuthRespMsg.auth_cert);
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.ocsp_response_length, 2));
        output.AddRange(AuthRespMsg.ocsp_response);
        output.Add(AuthRespMsg.status);
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.dt, 4));
        output.AddRange(BitConverterEx.GetBytesMSBFirst(AuthRespMsg.current_time, 8));
        messageBytes = output.ToArray();

        return messageBytes;
    }

    public override string ToString()
    {
        return
            $"AuthTokenSend:{base.ToString()}, tData={new FormattedArray<byte>("{0:X2}", GetMessageBytes())}";
    }
}
