/*
 * Base class for requests that carry both a severity mask and a status mask. Subclasses choose the
 * subfunction, and the shared builder appends both masks after it.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public abstract class RequestBySeverityMask : RequestParams
    {
        public DtcSeverity DTCSeverityMask;
        public DtcStatusByte DTCStatusMask;

        public RequestBySeverityMask(ReadDTCSubfunction sf) :
            base(sf)
        {
        }

        /// <summary>
        /// Severity goes before status, which makes a four-byte message: SI, subfunction, severity
        /// mask, status mask.
        /// </summary>
        protected override void CompleteMessage(List<byte> message)
        {
            message.Add((byte)DTCSeverityMask);
            message.Add((byte)DTCStatusMask);
        }
    }
}
