using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send RequestOnboardMonitoringTestResultsSpecificMonitoredSystems
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Byte array containing DTC(s)
        /// </summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a ToOnBoardMonitoringTestResultsForSpecificMonitoredSystems ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">Message data</param>
        /// <param name="length">Message length</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x06,
                   Result.Positive)
        {
            // Copies length - 1 bytes after the leading response byte; length 5 gives a four-byte
            // DataRecord. length below 1, or above messageData.Length, throws.
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
