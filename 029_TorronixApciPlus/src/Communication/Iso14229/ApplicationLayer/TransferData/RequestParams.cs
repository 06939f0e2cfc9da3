/*
 * Builds TransferData requests as the service id, the block sequence counter, then the data block,
 * which may be null to send a counter-only message.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TransferData
{
    public class RequestParams : BaseRequestParams
    {
        public byte BlockSequenceCounter { get; set; }
        public byte[] Data { get; set; }
        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            // The counter is written as given; this class does not advance it between calls.
            msg.Add(this.BlockSequenceCounter);
            if (this.Data != null)
            {
                msg.AddRange(Data);
            }
            return msg.ToArray();
        }
    };
}
