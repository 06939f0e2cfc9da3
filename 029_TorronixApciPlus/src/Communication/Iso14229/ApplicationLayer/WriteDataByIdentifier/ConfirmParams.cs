/*
 * Holds a positive WriteDataByIdentifier response with service identifier 0x6E. The decoding
 * constructor skips index 0 and reads the DID big-endian from bytes 1 and 2, so [0x6E, 0xF1, 0x90]
 * gives 0xF190.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier
{
    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(AI ai)
            : base(ai, 0x6E, Result.Positive, null) {}

        public ConfirmParams(AI ai, byte[] message, int length)
            : base(ai, 0x6E, Result.Positive, null)
        {
            // The length is checked before any indexing, because the DID needs three bytes.
            if (length < 3)
            {
                MessageTooShort(length, "dataIdentifier");
            }

            this.DataIdentifier = (ushort)((message[1] << 8) + message[2]);
        }

        public ushort DataIdentifier { get; set; }
    }
}
