using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodes
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestEmissionRelatedDiagnosticTroubleCodes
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
            // The message is only SI, since this request has no parameters.
            List<byte> message = new List<byte>() { SI };
            return message.ToArray();
        }
    }
}
