/*
 * Base class for requests that take a single status-mask parameter. After the SI byte and the
 * subfunction, the mask is appended as one byte, giving three bytes in all.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestByStatusMask : RequestParams
    {
        public DtcStatusByte DTCStatusMask;

        public RequestByStatusMask(ReadDTCSubfunction sf) :
            base(sf)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add((byte)DTCStatusMask);
        }
    }
}
