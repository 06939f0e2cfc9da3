/*
 * Authentication request laid out as a 2-byte source address, a method byte, an access type byte,
 * and then optional security data. Received messages must carry at least these 4 fixed bytes.
 * Built messages always set the method to SeedKey.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class AuthenticationRequest : DoipMessageBase
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(AuthenticationRequest)));

        private const uint ThisPayloadMinLength = 4;

        public AuthenticationRequest(byte[] data) :
            base(data, PayloadType.AuthenticationRequest, ThisPayloadMinLength)
        {
        }

        public AuthenticationRequest(ushort sourceAddress, SecurityAccessType securityAccessType, byte[] securityData) :
            base(PayloadType.AuthenticationRequest, CreatePayload(sourceAddress, securityAccessType, securityData))
        {
        }

        public ushort SourceAddress
        {
            get { return PayloadToUint16(0); }
        }

        public AuthenticationMethod AuthenticationMethod
        {
            get { return (AuthenticationMethod)PayloadToByte(2); }
        }

        public SecurityAccessType SecurityAccessType
        {
            get { return (SecurityAccessType)PayloadToByte(3); }
        }

        /// <summary>
        /// Everything after the 4 fixed bytes is returned. A payload of exactly 4 bytes gives an
        /// empty array.
        /// </summary>
        public byte[] SecurityKey
        {
            get
            {
                if (this.Bytes.Length >= 4)
                {
                    return PayloadToByteArray(4, (int)PayloadLength - 4);
                }

                return null;
            }
        }

        /// <summary>
        /// Layout example: address 0x0E80, access type byte A and key bytes K1 K2 give 0x0E 0x80,
        /// SeedKey, A, K1, K2, which is 6 payload bytes.
        /// </summary>
        private static List<byte> CreatePayload(ushort sourceAddress, SecurityAccessType securityAccessType, byte[] securityData)
        {
            // Key data is required only for SendKey. A RequestSeed call may pass null, which
            // leaves the payload at its 4 fixed bytes.
            Check.Require(Log, securityAccessType != SecurityAccessType.SendKey || securityData != null,
                          "securityData", "Key must not be null.");

            List<byte> payload = new List<byte>();
            payload.AddRange(ToBytes(sourceAddress));
            payload.Add((byte)AuthenticationMethod.SeedKey);
            payload.Add((byte)securityAccessType);
            if (securityData != null)
            {
                payload.AddRange(securityData);
            }

            return payload;
        }
    }
}
