using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting
{
    /// <summary>
    /// Layout: service id, setting type (bit 7 suppresses the positive response), then the
    /// optional control option record.
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        public byte DTCSettingType;

        public byte[] ControlOptionRecord;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>();
            message.Add(SI);
            message.Add(SuppressPositiveResponse ? (byte)(DTCSettingType | 0x80) : DTCSettingType);
            if (ControlOptionRecord != null)
            {
                message.AddRange(ControlOptionRecord);
            }
            return message.ToArray();
        }
    }
}
