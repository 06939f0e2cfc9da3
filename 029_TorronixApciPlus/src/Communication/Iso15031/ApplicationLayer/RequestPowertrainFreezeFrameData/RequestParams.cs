using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestPowertrainFreezeFrameData
{
    /// <summary>
    /// Represents the parameters used to make a request
    /// to send RequestPowertrainFreezeFrameData
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        ///<summary>Powertrain freeze frame parameter identifier and associated
        ///Powertrain freeze frame number.</summary>
        public Dictionary<byte, byte> PidAndFrames = new Dictionary<byte, byte>();



        /// <summary>
        /// Creates a byte array of:
        /// byte[0] = SI
        /// byte[1] = PID
        /// byte[2] = Freeze frame number
        /// byte[...] = Pid and frame numbers
        /// </summary>
        /// <param name="SI">Service identifier</param>
        /// <returns>byte array of request</returns>
        public override byte[] GetMessage(byte SI)
        {
            // Each entry adds its key then its value after SI; {0x05: 0x00} gives SI, 0x05, 0x00.
            // Pair order follows Dictionary enumeration, which is not guaranteed. A null
            // dictionary yields SI alone.
            List<byte> message = new List<byte>();
            message.Add(SI);
            if (PidAndFrames != null)
            {
                foreach (KeyValuePair<byte, byte> pairs
                    in PidAndFrames)
                {
                    message.Add(pairs.Key);
                    message.Add(pairs.Value);
                }
            }
            return message.ToArray();
        }
    }
}
