/*
 * Encodes ReadDataByIdentifier requests as the service id followed by each 16-bit identifier in
 * big-endian order. ConfirmParams holds the raw data record of a positive response in DataRecord,
 * which its constructor leaves unset.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai) : 
            base(ai, (byte)0x62, Result.Positive) 
        {}

        public byte[] DataRecord { get; set; }
    }

    public class RequestParams : BaseRequestParams
    {
        public UInt16[] DataIdentifier;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            // Identifiers {0xF190, 0x0102} produce SI F1 90 01 02.
            foreach (UInt16 id in this.DataIdentifier)
            {
                msg.Add((byte)(id >> 8));
                msg.Add((byte)(id & 0xFF));
            }
            return msg.ToArray();
        }
    }
}
