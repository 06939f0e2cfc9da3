using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestPowertrainFreezeFrameData
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send RequestPowertrainFreezeFrameData
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Byte array containing DTC(s)
        /// </summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a RequestPowertrainFreezeFrameData ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">Message data</param>
        /// <param name="length">Length of message</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x42,
                   Result.Positive)
        {
            // Skips the leading response byte; length 3 copies messageData[1] and [2]. length
            // below 1, or above messageData.Length, throws.
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
