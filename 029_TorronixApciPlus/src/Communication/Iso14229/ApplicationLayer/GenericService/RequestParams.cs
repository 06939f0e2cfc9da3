/*
 * Builds a request for any service by putting the service id in front of the caller's raw bytes.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.GenericService
{
    public class RequestParams : BaseRequestParams
    {
        public byte[] GenericMessage;
        /// <summary>
        /// Builds up the message.
        /// </summary>
        public override byte[] GetMessage(byte SI)
        {
            byte[] msg = new byte[1 + GenericMessage.Length];

            msg[0] = SI;

            GenericMessage.CopyTo(msg, 1);
            // The suppress flag goes on bit 7 of the first payload byte, so {0x01, 0x02} becomes
            // {SI, 0x81, 0x02}.
            if (SuppressPositiveResponse)
            {
                msg[1] |= 0x80;
            }

            return msg;
        }
    }
}
