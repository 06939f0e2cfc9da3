using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.ClearResetEmissionRelatedDiagnosticInformation
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send ClearResetEmissionRelatedDiagnosticInformation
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
            // Only SI is sent, because this request takes no parameters.
            List<byte> message = new List<byte>() { SI };
            return message.ToArray();
        }
    }
}
