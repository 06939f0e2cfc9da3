/*
 * Positive confirmation for input output control by identifier. One constructor carries no data;
 * the other two parse a reply in which byte 0 is the service id, bytes 1 and 2 are the data
 * identifier big-endian, and every later byte belongs to the control status record. The byte-array
 * constructor throws when the reply is shorter than three bytes or its first byte is not this
 * service's id. The length constructor passes a short length to MessageTooShort and does not
 * compare the id.
 */
using System;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier
{
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// DataIdentifier stays 0 and ControlStatusRecord stays null.
        /// </summary>
        public ConfirmParams(AI ai)
            : base(ai,
                   (byte)DataServices.InputOutputControlByIdentifier, Result.Positive)
        {

        }

        public ConfirmParams(AI ai, byte[] message)
            : base(ai,
                    (byte)DataServices.InputOutputControlByIdentifier, Result.Positive)
        {
            if (message.Length < 3)
            {
                throw new Exception($"message is to short. Length = {message.Length}");
            }
            if (SI != message[0])
            {
                throw new Exception($"Message is not a confirmation for DynamicallyDefineDataIdentifier; messag[0] = {((DataIdentifier)message[0]).ToString()}");
            }

            // Example: {SI, 0x12, 0x34, 0x03, 0x00} gives DataIdentifier 0x1234 and
            // ControlStatusRecord {0x03, 0x00}.
            DataIdentifier = (UInt16)((message[1] * 256) + (message[2]));

            // A three-byte reply gives an empty array, not null, so callers can read Length
            // without checking for null.
            ControlStatusRecord = new byte[message.Length - 3];
            if (ControlStatusRecord.Length > 0)
            {
                Array.Copy(message, 3, ControlStatusRecord, 0, ControlStatusRecord.Length);
            }
        }

        public ConfirmParams(AI ai, byte[] message, uint length)
            : base(ai,
                    (byte)DataServices.InputOutputControlByIdentifier, Result.Positive)
        {

            if (length < 3)
            {
                MessageTooShort((int)length, "dataIdentifier");
            }

            DataIdentifier = (UInt16)((message[1] * 256) + (message[2]));

            // The record is sized from the array's own length rather than from the length
            // argument.
            ControlStatusRecord = new byte[message.Length - 3];
            if (ControlStatusRecord.Length > 0)
            {
                Array.Copy(message, 3, ControlStatusRecord, 0, ControlStatusRecord.Length);
            }
        }


        public UInt16 DataIdentifier { get; set; }

        public byte[] ControlStatusRecord { get; set; }
    }
}
