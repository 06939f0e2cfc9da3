/*
 * Authentication response laid out as a tester address and a DoIP entity address (2 bytes each),
 * then method, access type and result bytes, then an optional seed. Received messages need at
 * least these 7 fixed bytes. Built messages always write SeedKey as the method.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    public class AuthenticationResponse : DoipMessageBase
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(AuthenticationResponse)));

        private const uint ThisPayloadMinLength = 7;

        public AuthenticationResponse(byte[] data) :
            base(data, PayloadType.AuthenticationResponse, ThisPayloadMinLength)
        {
        }

        public AuthenticationResponse(ushort testerAddress, ushort doipEntityAddress, SecurityAccessType securityAccessType,
                                      AuthenticationResult authenticationResult, byte[] securitySeed) :
            base(PayloadType.AuthenticationResponse, CreatePayload(testerAddress, doipEntityAddress, securityAccessType, authenticationResult, securitySeed))
        {
        }

        public ushort TesterAddress
        {
            get { return PayloadToUint16(0); }
        }

        public ushort DoipEntityAddress
        {
            get { return PayloadToUint16(2); }
        }

        public AuthenticationMethod AuthenticationMethod
        {
            get { return (AuthenticationMethod)PayloadToByte(4); }
        }

        public SecurityAccessType SecurityAccessType
        {
            get { return (SecurityAccessType)PayloadToByte(5); }
        }

        public AuthenticationResult AuthenticationResult
        {
            get { return (AuthenticationResult)PayloadToByte(6); }
        }

        /// <summary>
        /// Returns the bytes after the 7 fixed ones. For example, an 11-byte payload yields a
        /// 4-byte seed starting at payload offset 7. A 7-byte payload yields an empty array.
        /// </summary>
        public byte[] SecuritySeed
        {
            get
            {
                if (PayloadLength >= 7)
                {
                    return PayloadToByteArray(7, (int)PayloadLength - 7);
                }

                return null;
            }
        }

        /// <summary>
        /// Field order here fixes the offsets the getters above read: 0 and 2 for the addresses,
        /// then 4, 5 and 6 for the single bytes.
        /// </summary>
        private static List<byte> CreatePayload(ushort testerAddress, ushort doipEntityAddress, SecurityAccessType securityAccessType,
                                                AuthenticationResult authenticationResult, byte[] securitySeed)
        {
            // A seed is required only when the access type is RequestSeed. For other types, null
            // leaves the payload at 7 bytes.
            Check.Require(Log, securityAccessType != SecurityAccessType.RequestSeed || securitySeed != null,
                          "securityData", "Key must not be null.");

            List<byte> payload = new List<byte>();
            payload.AddRange(ToBytes(testerAddress));
            payload.AddRange(ToBytes(doipEntityAddress));
            payload.Add((byte)AuthenticationMethod.SeedKey);
            payload.Add((byte)securityAccessType);
            payload.Add((byte)authenticationResult);
            if (securitySeed != null)
            {
                payload.AddRange(securitySeed);
            }

            return payload;
        }
    }
}
