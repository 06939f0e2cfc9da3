/*
 * Builds RequestTransferExit requests as the service id followed by optional Data. The positive
 * response has a Data property that its constructor leaves unset.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestTransferExit
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai) 
            : base(ai, (int)ServiceIdentifier.RequestTransferExitResponse, Result.Positive) 
        {
        }
        public byte[] Data { get; set; }
    };

    public class RequestParams : BaseRequestParams
    {
        public byte[] Data { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            // When Data is null, the request is the single service id byte.
            if (this.Data != null)
            {
                msg.AddRange(this.Data);
            }
            return msg.ToArray();
        }
    };
}
