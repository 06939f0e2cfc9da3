/*
 * Request for the clear diagnostic information service, built from the service id and a three-byte
 * DTC group.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation
{
    public class RequestParams : BaseRequestParams
    {
        public byte GroupOfDTCHighByte;
        public byte GroupOfDTCMiddleByte;
        public byte GroupOfDTCLowByte;


        /// <summary>
        /// Builds up the message.
        /// </summary>
        public override byte[] GetMessage(byte SI)
        {
            // Always four bytes: SI, then the group's high, middle and low byte.
            return new byte[4] { SI, GroupOfDTCHighByte, GroupOfDTCMiddleByte, GroupOfDTCLowByte };
        }
    }
}
