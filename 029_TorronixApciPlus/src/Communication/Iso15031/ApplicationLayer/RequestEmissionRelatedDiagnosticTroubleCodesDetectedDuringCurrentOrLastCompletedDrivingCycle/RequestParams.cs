using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send ToEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        /// <summary>
        /// Returns byte array of the ServiceIdentifier
        /// </summary>
        /// <param name="SI"></param>
        /// <returns></returns>
        public override byte[] GetMessage(byte SI)
        {
            // No parameters follow, so SI 0x01 yields the one-byte message {0x01}.
            List<byte> message = new List<byte>() { SI };
            return message.ToArray();
        }
    }
}
