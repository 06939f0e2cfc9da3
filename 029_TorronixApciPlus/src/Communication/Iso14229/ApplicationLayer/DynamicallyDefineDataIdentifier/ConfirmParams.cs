/*
 * Positive confirmation for the dynamically define data identifier service, parsed from received
 * bytes. Byte 0 is the service id, byte 1 the sub-function, and bytes 2 and 3 the DID when
 * present.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    public class ConfirmParams : BaseConfirmParams
    {
        public ushort DynamicallyDefinedDataIdentifier { get; internal set; }

        public ConfirmParams(AI ai, byte[] message)
            : base(ai, (byte)DataServices.DynamicDataIdentifier, Result.Positive, message[1])
        {
            if (message.Length < 2)
            {
                throw new Exception($"message is to short. Length = {message.Length}");
            }
            // Rejects a response whose first byte is not this service's id.
            if (SI != message[0])
            {
                throw new Exception($"Message is not a confirmation for DynamicallyDefineDataIdentifier; messag[0] = {((DataIdentifier)message[0]).ToString()}");
            }
            SubFunction = message[1];
            // The DID is read only when the message is exactly four bytes. For example, {SI, 0x01,
            // 0xF2, 0x01} gives 0xF201, while a two-byte reply leaves it at 0.
            if (message.Length == 4)
            {
                DynamicallyDefinedDataIdentifier = (ushort)((message[2] * 256) + (message[3]));
            }
        }

        public ConfirmParams(AI ai, byte[] message, int length)
            : base(ai,
                    (byte)DataServices.DynamicDataIdentifier, Result.Positive)
        {

            if (length < 2)
            {
                MessageTooShort(length, "definitionType");
            }

            SubFunction = message[1];

            // Unlike the length check above, this uses the array's own length, so any array of
            // four or more bytes sets the DID from bytes 2 and 3.
            if (message.Length >= 4)
            {
                DynamicallyDefinedDataIdentifier = (UInt16)((message[2] * 256) + (message[3]));
            }
        }
    }
}
