using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Common;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier
{
    /// <summary>
    /// Layout: service id, two-byte big-endian data identifier, the control parameter, then the
    /// control state. A null state sends the parameter alone.
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        public ushort DataIdentifier;

        public InputOutputControl InputOutputControlParameter;

        public byte[] ControlState;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>();
            message.Add(SI);
            message.Add((byte)(DataIdentifier >> 8));
            message.Add((byte)(DataIdentifier & 0xFF));
            message.Add((byte)InputOutputControlParameter);
            if (ControlState != null)
            {
                message.AddRange(ControlState);
            }
            return message.ToArray();
        }
    }
}
