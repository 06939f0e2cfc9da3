/*
 * Entity status request with an empty payload. It is either checked from received bytes or built
 * as a bare 8-byte header.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class DoipEntityStatusRequest : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 0;

        public DoipEntityStatusRequest(byte[] data) :
            base(data, PayloadType.DoIPEntityStatusRequest, ThisPayloadMinLength)
        {
        }

        public DoipEntityStatusRequest() :
            base(PayloadType.DoIPEntityStatusRequest)
        {
        }
    }
}
