/*
 * Declares the message kinds and the signature algorithm codes; SignatureAlgorithms gives each
 * code an explicit number, with None as zero.
 */
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.AuthService
{
    public enum MessageType
    {
        Init,
        AuthReq1,
        AuthReq2,
        AuthResp,
        Diagnostics
    }

    public enum SignatureAlgorithms
    {
        None = 0x00,           
        RsaSha256 = 0x01,              
        EcdsaSha256 = 0x02
    }
}
