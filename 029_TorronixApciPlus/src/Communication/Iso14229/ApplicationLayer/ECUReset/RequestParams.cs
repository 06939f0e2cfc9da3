/*
 * Builds the two-byte ECU reset request from the service id and the reset type.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ECUReset
{
    public class RequestParams : BaseRequestParams
    {
        public byte ResetType;

        /// <summary>
        /// Builds up the message.
        /// </summary>
        public override byte[] GetMessage(byte SI)
        {
            byte[] msg = new byte[2];
            msg[0] = SI;

            // Bit 7 carries the suppress flag, so reset type 0x01 is sent as 0x81.
            if (SuppressPositiveResponse)
            {
                msg[1] = (byte)(ResetType | 0X80);
            }
            else
            {
                msg[1] = ResetType;
            }
            return msg;
        }
    }
}
