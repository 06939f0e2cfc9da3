using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus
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
            // This request carries no parameters, so the message is the single SI byte.
            List<byte> message = new List<byte>() { SI };
            return message.ToArray();
        }
    }
}
