/*
 * Root of the request classes. The constructor fixes the subfunction, and GetMessage builds bytes
 * from the given SI, then that subfunction, then whatever the CompleteMessage hook appends.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public abstract class RequestParams : BaseRequestParams
    {
        public ReadDTCSubfunction SubFunction;

        public override byte[] GetMessage(byte SI)
        {
            var message = new List<byte>();

            message.Add(SI);
            message.Add((byte)SubFunction);

            CompleteMessage(message);

            return message.ToArray();
        }

        /// <summary>
        /// By default nothing is added, so a request without parameters is exactly two bytes long.
        /// </summary>
        protected virtual void CompleteMessage(List<byte> message)
        {
        }

        public RequestParams(ReadDTCSubfunction sf)
        {
            SubFunction = sf;
        }
    }
}
