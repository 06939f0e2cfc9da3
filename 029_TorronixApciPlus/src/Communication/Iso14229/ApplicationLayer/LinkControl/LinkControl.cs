/*
 * Builds LinkControl request bytes and interprets LinkControl positive responses.
 * RequestParams.GetMessage writes the service id, then the control type, then a payload chosen by
 * that type. ConfirmParams reads the echoed control type from byte 1 of a response and exposes it
 * through LinkControlType, which reads and writes the base SubFunction.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.LinkControl
{
    public class ConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Parses a received positive response in which message[0] is the service id and message[1]
        /// is the echoed control type, so a length under 2 is reported through MessageTooShort.
        /// </summary>
        public ConfirmParams(ApciPlus.Utilities.AI ai, byte[] message, int length) :
            base(ai, (byte)ServiceIdentifier.LinkControlResponse, Result.Positive)
        {
            if (length < 2)
                MessageTooShort(length, "ControlType");
            
            SubFunction = message[1];
        }

        /// <summary>
        /// Builds a confirmation from a result and optional subfunction that are already known,
        /// without parsing any message bytes.
        /// </summary>
        public ConfirmParams(ApciPlus.Utilities.AI ai, Result result, byte? subFunction) :
            base(ai, (int)ServiceIdentifier.LinkControlResponse, result, subFunction)
        {

        }

        public byte LinkControlType
        {
            get
            {
                // An absent SubFunction reads as 0.
                return this.SubFunction.GetValueOrDefault();
            }
            set
            {
                this.SubFunction = value;
            }
        }
    };

    public class RequestParams : BaseRequestParams
    {
        public byte LinkControlType;
        public Int32 BaudrateIdentifier;
        public byte[] proprietaryData;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            if (SuppressPositiveResponse)
            {
                // OR with 0x80 sets the top bit of the control type byte, so type 0x01 is sent as
                // 0x81.
                msg.Add((byte)(this.LinkControlType | (byte)0x80));
            }
            else
            {
                msg.Add(this.LinkControlType);
            }
            // The payload is chosen from the unmodified control type, so the suppress bit never
            // changes which case runs.
            switch (this.LinkControlType)
            {
                case 0x01:
                    // Only the low byte of BaudrateIdentifier is sent, so 0x13 becomes the single
                    // byte 0x13.
                    msg.Add((byte)(this.BaudrateIdentifier));
                    break;
                case 0x02:
                    // Written as three bytes, big-endian, so 125000 (0x01E848) becomes 01 E8 48.
                    BitConverterEx.AddBytesToListBigEndian(msg, (UInt64)(this.BaudrateIdentifier), 3);
                    break;
                case 0x03:
                    // No data.
                    break;
                default:
                    // Types 0x40 to 0x7E append proprietaryData when it is set; any other unlisted
                    // type sends no payload.
                    if (this.LinkControlType >= 0x40
                        && this.LinkControlType <= 0x7E
                        && this.proprietaryData != null)
                    {
                        msg.AddRange(this.proprietaryData);
                    }
                    break;
            }
            return msg.ToArray();
        }
    };

    class NamespaceDoc
    { }
}
