/*
 * Response model that the request adapter deserializes from JSON. It carries a header, a
 * signature, a certificate, an OCSP response blob and the echoed nonce, plus status and time
 * fields.
 */
namespace Torronix.ApciPlus.AuthService.Request
{
    [Serializable]
    public class AuthRespMsg
    {
        public AuthMsgHeader header;
        public ushort sign_algorithm;
        public ushort sign_length; /* signature blob length */
        public byte[] signature;
        public ushort auth_cert_length;
        public byte[] auth_cert;
        public ushort ocsp_response_length;
        public byte[] ocsp_response;
        public uint nonce;
        public byte status;
        public uint dt;
        public ulong current_time;
    }
}
