/*
 * Converts between the binary authentication messages and the AuthReqMsg1 and AuthRespMsg
 * structures. CreateAuthRequestReturn parses a request from a slice of a received buffer, checking
 * each length prefix against the end of the slice before copying. ToArray and GetMessageBytes turn
 * a request back into bytes. FromBase64 decodes a Base64 response and fills an AuthRespMsg field
 * by field. Every multi-byte field read here is big-endian and goes through BitConverterEx.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

public class AuthRequestReturn(AuthReqMsg1 authReqMsg1)
{
    public AuthReqMsg1 AuthReqMsg { get; set; } = authReqMsg1;

    /// <summary>
    /// Layout relative to startIndex, with S, P, F and N the signature, certificate, firmware and
    /// serial lengths: version 0, type 1, length 2, sign_algorithm 4, sign_length 6, signature 8,
    /// nonce 8+S, certificate length 12+S, certificate 14+S, firmware length 14+S+P, firmware
    /// 16+S+P, serial length 16+S+P+F, serial 18+S+P+F. Any failed check returns null rather than
    /// throwing.
    /// </summary>
    public static AuthRequestReturn? CreateAuthRequestReturn(byte[] data, int startIndex, int length)
    {
        // 18 is the sum of the fixed fields when every variable field is empty: 1+1+2+2+2 bytes of
        // header and signature fields, a 4-byte nonce and three 2-byte length prefixes.
        if (length < 18)
        {
            return null;
        }

        var response = new byte[length];
        Array.Copy(data, startIndex, response, 0, length);

        var base64String = Convert.ToBase64String(response);

        var authReply = new AuthReqMsg1 { header = new AuthMsgHeader() };

        var dataIndex = startIndex;
        authReply.header.version = data[dataIndex];
        authReply.header.type = data[dataIndex + 1];
        // The header length is big-endian, and a header that claims more bytes than the slice
        // holds rejects the message.
        authReply.header.length = (ushort)BitConverterEx.ToUInt64BigEndian(data, dataIndex + 2, 2);
        if (authReply.header.length > length)
        {
            return null;
        }

        authReply.sign_algorithm = (ushort)BitConverterEx.ToUInt64BigEndian(data, dataIndex + 4, 2);
        authReply.sign_length = (ushort)BitConverterEx.ToUInt64BigEndian(data, dataIndex + 6, 2);
        var signLength = authReply.sign_length;
        var endIndex = startIndex + length;
        if (dataIndex + 14 + signLength > endIndex)
        {
            return null;
        }

        authReply.signature = new byte[signLength];
        Array.Copy(data, dataIndex + 8, authReply.signature, 0, signLength);
        authReply.nonce = (uint)BitConverterEx.ToUInt64BigEndian(data, dataIndex + 8 + signLength, 4);
        authReply.vocom_pemcert_length = (ushort)BitConverterEx.ToUInt64BigEndian(data, dataIndex + 12 + signLength, 2);
        // Each later check adds the next fixed-size prefix to the variable lengths read so far, so
        // a length field pointing past startIndex + length yields null instead of an out-of-range
        // copy. Example: S = 32, P = 100, F = 0 and N = 8 put the serial at offset 150 and need a
        // length of at least 158.
        if (dataIndex + 16 + signLength + authReply.vocom_pemcert_length > endIndex)
        {
            return null;
        }

        authReply.vocom_pemcert = new byte[authReply.vocom_pemcert_length];
        Array.Copy(
            data,
            dataIndex + 14 + signLength,
            authReply.vocom_pemcert,
            0,
            authReply.vocom_pemcert_length);

        authReply.firmware_version_length = (ushort)BitConverterEx.ToUInt64BigEndian(
            data,
            dataIndex + 14 + signLength + authReply.vocom_pemcert_length,
            2);
        if (dataIndex + 18 + signLength + authReply.vocom_pemcert_length + authReply.firmware_version_length > endIndex)
        {
            return null;
        }

        authReply.firmware_version = new byte[authReply.firmware_version_length];
        Array.Copy(
            data,
            dataIndex + 16 + signLength + authReply.vocom_pemcert_length,
            authReply.firmware_version,
            0,
            authReply.firmware_version_length);

        authReply.serial_number_length = (ushort)BitConverterEx.ToUInt64BigEndian(
            data,
            dataIndex + 16 + signLength + authReply.vocom_pemcert_length + authReply.firmware_version_length,
            2);
        if (dataIndex + 18 + signLength + authReply.vocom_pemcert_length + authReply.firmware_version_length +
            authReply.serial_number_length > endIndex)
        {
            return null;
        }

        authReply.serial_number = new byte[authReply.serial_number_length];
        Array.Copy(
            data,
            dataIndex + 18 + signLength + authReply.vocom_pemcert_length + authReply.firmware_version_length,
            authReply.serial_number,
            0,
            authReply.serial_number_length);

        return new AuthRequestReturn(authReply);
    }

    /// <summary>
    /// Maps a signature algorithm code to its signature size in bytes. Code 1 gives 32 and every
    /// other code gives 0.
    /// </summary>
    public static int GetSignatureSize(ushort signAlgorithm)
    {
        if (signAlgorithm == 1)
        {
            return 32;
        }

        return 0;
    }

    /// <summary>
    /// Uses BitConverter.GetBytes, whose byte order follows the host machine, so on little-endian
    /// hosts these fields come out least significant byte first, whereas ToArray writes them most
    /// significant byte first. ToString uses this output for its hex dump.
    /// </summary>
    public byte[] GetMessageBytes()
    {
        var output = new List<byte> { AuthReqMsg.header.version, AuthReqMsg.header.type };
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.header.length));
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.sign_algorithm));
        output.AddRange(AuthReqMsg.signature);
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.nonce));
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.vocom_pemcert_length));
        output.AddRange(AuthReqMsg.vocom_pemcert);
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.firmware_version_length));
        output.AddRange(AuthReqMsg.firmware_version);
        output.AddRange(BitConverter.GetBytes(AuthReqMsg.serial_number_length));
        output.AddRange(AuthReqMsg.serial_number);

        return output.ToArray();
    }

    public override string ToString()
    {
        return
            $"AuthRequestReturn:{base.ToString()}, tData={new FormattedArray<byte>("{0:X2}", GetMessageBytes())}";
    }

    /// <summary>
    /// Writes the fields in the same order and at the same widths that CreateAuthRequestReturn
    /// reads, with each multi-byte field most significant byte first.
    /// </summary>
    public static byte[] ToArray(AuthReqMsg1 msg)
    {
        var data = new List<byte> { msg.header.version, msg.header.type };
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.header.length, 2));
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.sign_algorithm, 2));
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.sign_length, 2));
        data.AddRange(msg.signature);
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.nonce, 4));
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.vocom_pemcert_length, 2));
        data.AddRange(msg.vocom_pemcert);
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.firmware_version_length, 2));
        data.AddRange(msg.firmware_version);
        data.AddRange(BitConverterEx.GetBytesMSBFirst(msg.serial_number_length, 2));
        data.AddRange(msg.serial_number);

        return data.ToArray();
    }

    /// <summary>
    /// Returns null for null, empty or whitespace input and lets Convert.FromBase64String throw on
    /// malformed Base64. The header length must equal the decoded byte count exactly. After that
    /// each field is read only when enough bytes remain, so a short message leaves its trailing
    /// fields at their defaults instead of throwing.
    /// </summary>
    public static AuthRespMsg? FromBase64(string? base64Data)
    {
        if (string.IsNullOrWhiteSpace(base64Data))
        {
            return null;
        }

        var response = Convert.FromBase64String(base64Data);
        if (response.Length < 4)
        {
            throw new ArgumentException("Received data is to short.");
        }

        var authResponse = new AuthRespMsg { header = new AuthMsgHeader() };
        var dataIndex = 0;
        authResponse.header.version = response[dataIndex++];
        authResponse.header.type = response[dataIndex++];
        authResponse.header.length = (ushort)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 2);
        dataIndex += 2;
        // Example: 40 decoded bytes need a header length of exactly 40, and either 39 or 41 throws
        // ArgumentException.
        if (authResponse.header.length != response.Length)
        {
            throw new ArgumentException("Length specified in header is larger than received data.");
        }

        if (dataIndex + 2 <= response.Length)
        {
            authResponse.sign_algorithm = (ushort)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 2);
            dataIndex += 2;
        }

        if (dataIndex + 2 <= response.Length)
        {
            authResponse.sign_length = (ushort)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 2);
            dataIndex += 2;
        }

        if (dataIndex + authResponse.sign_length <= response.Length)
        {
            authResponse.signature = new byte[authResponse.sign_length];
            Array.Copy(response, dataIndex, authResponse.signature, 0, authResponse.sign_length);
            dataIndex += authResponse.sign_length;
        }

        if (dataIndex + 4 <= response.Length)
        {
            authResponse.nonce = (uint)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 4);
            dataIndex += 4;
        }

        if (dataIndex + 2 <= response.Length)
        {
            authResponse.auth_cert_length = (ushort)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 2);
            dataIndex += 2;
        }

        if (dataIndex + authResponse.auth_cert_length <= response.Length)
        {
            authResponse.auth_cert = new byte[authResponse.auth_cert_length];
            Array.Copy(response, dataIndex, authResponse.auth_cert, 0, authResponse.auth_cert_length);
            dataIndex += authResponse.auth_cert_length;
        }

        if (dataIndex + 2 <= response.Length)
        {
            authResponse.ocsp_response_length = (ushort)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 2);
            dataIndex += 2;
        }

        if (dataIndex + authResponse.ocsp_response_length <= response.Length)
        {
            authResponse.ocsp_response = new byte[authResponse.ocsp_response_length];
            Array.Copy(response, dataIndex, authResponse.ocsp_response, 0, authResponse.ocsp_response_length);
            dataIndex += authResponse.ocsp_response_length;
        }

        if (dataIndex + 1 <= response.Length)
        {
            authResponse.status = response[dataIndex];
            dataIndex++;
        }

        if (dataIndex + 4 <= response.Length)
        {
            authResponse.dt = (uint)BitConverterEx.ToUInt64BigEndian(response, dataIndex, 4);
            dataIndex += 4;
        }

        // current_time is the only 8-byte field; when fewer than 8 bytes remain it keeps its
        // default.
        if (dataIndex + 8 <= response.Length)
        {
            authResponse.current_time = BitConverterEx.ToUInt64BigEndian(response, dataIndex, 8);
        }

        return authResponse;
    }
}
