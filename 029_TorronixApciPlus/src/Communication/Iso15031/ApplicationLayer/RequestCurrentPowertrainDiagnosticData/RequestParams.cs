using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestCurrentPowertrainDiagnosticData
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestCurrentPowertrainDiagnosticData
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        /// <summary>
        /// Pid
        /// </summary>
        public byte[] Pid;




        /// <summary>
        /// Returns byte array of the ServiceIdentifier and the Pid
        /// </summary>
        /// <param name="SI"></param>
        /// <returns></returns>
        public override byte[] GetMessage(byte SI)
        {
            // SI followed by all Pid bytes; SI 0x01 with {0x0C} gives {0x01, 0x0C}. A null Pid
            // throws ArgumentNullException.
            List<byte> message = new List<byte>() { SI };
            message.AddRange(Pid);
            return message.ToArray();
        }
    }
}
