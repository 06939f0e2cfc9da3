using System;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestVehicleInformation
{
    /// <summary>
    /// Represents the parameter received
    /// from a request to send RequestVehicleInformation
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        ///<summary>
        ///DataRecord that contains the PID number in the first byte.
        ///</summary>
        public byte[] DataRecord { get; }

        /// <summary>
        /// Constructs a RequestVehicleInformation ConfirmParams object
        /// </summary>
        /// <param name="ai">AI</param>
        /// <param name="messageData">Message data</param>
        /// <param name="length">Length of data</param>
        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x49,
                   Result.Positive)
        {
            // Drops the leading byte and keeps the next length - 1; length 4 copies
            // messageData[1..3]. length below 1, or above messageData.Length, throws.
            DataRecord = new byte[length - 1];
            System.Array.Copy(messageData, 1, DataRecord, 0, length - 1);
        }
    }
}
