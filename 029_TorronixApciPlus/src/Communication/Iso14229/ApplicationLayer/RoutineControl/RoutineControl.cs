/*
 * Builds RoutineControl requests and parses their positive responses. A request is the service id,
 * the control type byte, the 2-byte routine identifier in big-endian order and an optional record.
 * A response is parsed back into the same layout: the echoed control type goes into SubFunction
 * and every byte after the identifier goes into routineStatusRecord.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RoutineControl
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public RoutineControlType routineControlType
        {
            get
            {
                // A missing SubFunction reads as 0 cast to the enum.
                return (RoutineControlType)this.SubFunction.GetValueOrDefault();
            }
        }
        public UInt16 routineIdentifier { get; set; }
        public byte[] routineStatusRecord { get; set; }

        /// <summary>
        /// Builds a positive confirmation from a known subfunction without parsing any message
        /// bytes.
        /// </summary>
        public ConfirmParams(ApciPlus.Utilities.AI ai, byte? subFunction) : 
            base(ai, (byte)ServiceIdentifier.RoutineControlResponse, Result.Positive, subFunction) {}

        public ConfirmParams(ApciPlus.Utilities.AI ai, byte[] message, int length) :
            base(ai, (byte)ServiceIdentifier.RoutineControlResponse, Result.Positive)
        {
            // Each check reports the first field the message is too short to hold.
            if (length < 2)
                MessageTooShort(length, "routineControlType");

            if (length < 4)
                MessageTooShort(length, "routineIdentifier");

            SubFunction = message[1];
            // The identifier is read big-endian, so bytes 02 03 give 0x0203, which is 515.
            this.routineIdentifier = (UInt16)(message[2] * 256 + message[3]);
            // A length of 6 gives a 2-byte record from message[4..5], and a length of 4 gives an
            // empty array.
            this.routineStatusRecord = new byte[length - 4];
            Array.Copy(message, 4, this.routineStatusRecord, 0, length - 4);
        }
    };

    public class RequestParams : BaseRequestParams
    {
        public RoutineControlType routineControlType;
        public UInt16 routineIdentifier;
        public byte[] routineControlOptionalRecord;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            // The control type is written as given, with no suppress-bit handling.
            msg.Add((byte)this.routineControlType);
            // The routine identifier is written as two bytes, big-endian.
            BitConverterEx.AddBytesToListBigEndian(msg, this.routineIdentifier, 2);
            if (this.routineControlOptionalRecord != null)
            {
                msg.AddRange(this.routineControlOptionalRecord);
            }
            return msg.ToArray();
        }
    };
}
