using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestVehicleInformation
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestVehicleInformation
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        /// <summary>
        /// Byte array of InfoType
        /// </summary>
        public byte[] InfoTypes;




        /// <summary>
        /// Returns byte array of the ServiceIdentifier, and InfoTypes.
        /// </summary>
        /// <param name="SI"></param>
        /// <returns></returns>
        public override byte[] GetMessage(byte SI)
        {
            // SI followed by every InfoTypes byte in order; SI 0x01 with {0x02, 0x04} gives {0x01,
            // 0x02, 0x04}. A null InfoTypes throws ArgumentNullException.
            List<byte> message = new List<byte>() { SI };
            message.AddRange(InfoTypes);
            return message.ToArray();
        }
    }
}
