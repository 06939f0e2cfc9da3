/*
 * Alive check request with an empty payload. One constructor checks received bytes for this type;
 * the other builds the bare 8-byte header.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class AliveCheckRequest : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 0;

        public AliveCheckRequest(byte[] data) :
            base(data, PayloadType.AliveCheckRequest, ThisPayloadMinLength)
        {
        }

        public AliveCheckRequest() :
            base(PayloadType.AliveCheckRequest)
        {
        }
    }
}
