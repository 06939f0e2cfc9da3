/*
 * Clear request for a dynamically defined DID; it appends the DID only when one is set.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    public class ClaerDynamicDidRequestParam : BaseDynamicDidRequestParams
    {
        public ClaerDynamicDidRequestParam()
        {
            subFunction = DynamicallyDefineDataIdentifierSubFunction.clearDynamicallyDefinedDataIdentifier;
        }

        protected override void CompleteMessage(List<byte> message)
        {
            // A DID of 0 leaves the message at two bytes, service id and sub-function. Any other
            // DID makes it four bytes, with the DID big-endian.
            if (DynamicallyDefinedDataIdentifier != 0)
            {
                message.Add((byte)(dynamicalDid >> 8));
                message.Add((byte)(dynamicalDid & 0x00FF));
            }
        }
    }
}
