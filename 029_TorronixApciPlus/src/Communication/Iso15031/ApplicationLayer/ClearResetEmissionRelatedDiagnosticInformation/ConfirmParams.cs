using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.ClearResetEmissionRelatedDiagnosticInformation
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send ClearResetEmissionRelatedDiagnosticInformation
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        ///<summary>
        ///DataRecord that contains the response data following the service identifier.
        ///</summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a ClearResetEmissionRelatedDiagnosticInformation ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">data</param>
        /// <param name="length">Length of data</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x44,
                   Result.Positive)
        {
            // Copies length - 1 bytes after the leading response byte; a one-byte response gives
            // an empty DataRecord. length below 1, or above messageData.Length, throws.
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
