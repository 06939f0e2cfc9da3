/*
 * Builds a WriteDataByIdentifier request from SI, the DID high byte, the DID low byte and the data
 * record. For example, DID 0xF190 with record [0x01] gives [SI, 0xF1, 0x90, 0x01].
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier
{
    public class RequestParams : BaseRequestParams
    {
        public ushort DataIdentifier { get; set; }
        public byte[] DataRecord { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>();

            message.Add(SI);
            message.Add((byte)((this.DataIdentifier & 0xFF00) >> 8));
            message.Add((byte)(this.DataIdentifier & 0xFF));

            // A null record is allowed and yields a three-byte message.
            if (this.DataRecord != null)
            {
                message.AddRange(this.DataRecord);
            }

            return message.ToArray();
        }
    }
}
