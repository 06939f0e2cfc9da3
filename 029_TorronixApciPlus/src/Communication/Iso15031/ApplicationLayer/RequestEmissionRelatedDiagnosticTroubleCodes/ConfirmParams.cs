using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodes
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send ToEmissionRelatedDiagnosticTroubleCodes
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Byte array containing DTC(s)
        /// </summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a ToEmissionRelatedDiagnosticTroubleCodes ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">data</param>
        /// <param name="length">Length of data</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x03,
                   Result.Positive)
        {
            AddressInfo = ai;
            // SI is taken from the received first byte after the base constructor ran with 0x03.
            // length below 1, or above messageData.Length, throws.
            SI = messageData[0];
            Result = Result.Positive;
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
