/*
 * Request message models for the two authentication request kinds, each beginning with the shared
 * header. Variable-size byte arrays are each paired with an explicit length field.
 */
namespace Torronix.ApciPlus.AuthService.Request
{
    /// <summary>
    /// Common header: one-byte version and type, plus a two-byte length.
    /// </summary>
    [Serializable]
    public class AuthMsgHeader
    {
        public byte version;
        public byte type;
        public ushort length;
    }

    [Serializable]
    public class AuthReqMsg1
    {
        public AuthMsgHeader header;
        public ushort sign_algorithm;
        public ushort sign_length; /* signature blob length */
        public byte[] signature;
        public uint nonce;
        public ushort vocom_pemcert_length;
        public byte[] vocom_pemcert;
        public ushort firmware_version_length;
        public byte[] firmware_version;
        public ushort serial_number_length;
        public byte[] serial_number;
    }

    /// <summary>
    /// Unlike AuthReqMsg1, there is no separate signature length field, and an auth token string
    /// with its own length field is appended after the serial number.
    /// </summary>
    [Serializable]
    public class AuthReqMsg2
    {
        public AuthMsgHeader header;
        public ushort sign_algorithm;
        public byte[] signature;
        public uint nonce;
        public ushort vocom_pemcert_length;
        public byte[] vocom_pemcert;
        public ushort firmware_version_length;
        public byte[] firmware_version;
        public ushort serial_number_length;
        public byte[] serial_number;
        public ushort authtoken_length;
        public string authtoken;
    }
}
