/*
 * Builds the two-byte diagnostic session control request from the service id and the session type.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl
{
    public class RequestParams : BaseRequestParams
    {
        public byte Sessiontype;

        /// <summary>
        /// Builds up the message.
        /// </summary>
        public override byte[] GetMessage(byte SI)
        {
            byte[] msg = new byte[2];

            msg[0] = SI;
            // Bit 7 of the sub-function byte carries the suppress flag; for example, session type
            // 0x02 is sent as 0x82.
            if (SuppressPositiveResponse)
            {
                msg[1] = (byte)(Sessiontype | 0X80);
            }
            else
            {
                msg[1] = Sessiontype;
            }
            return msg;
        }
    }
}
