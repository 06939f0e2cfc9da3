using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestOnboardMonitoringTestResultsSpecificMonitoredSystems
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        /// <summary>
        /// On-board monitoring test identifier
        /// </summary>
        public byte[] ObdMids;




        /// <summary>
        /// Returns byte array of the ServiceIdentifier, and the On-board monitoring test identifier(s).
        /// </summary>
        /// <param name="SI"></param>
        /// <returns></returns>
        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>() { SI };
            // Both branches append every byte when there is at least one. ObdMids needs one or
            // more bytes: empty throws IndexOutOfRangeException, null throws
            // NullReferenceException.
            if (ObdMids.Length > 1)
                message.AddRange(ObdMids);
            else
                message.Add(ObdMids[0]);
            return message.ToArray();
        }
    }
}
