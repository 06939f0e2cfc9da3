using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Byte array containing DTC(s)
        /// </summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a EmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">Message data</param>
        /// <param name="length">Length of message</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x07,
                   Result.Positive)
        {
            // Copies length - 1 bytes after the leading response byte; length 7 gives six bytes.
            // length below 1, or above messageData.Length, throws an exception.
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
