/*
 * Builds SecurityAccess requests and parses their positive responses. A request is the service id,
 * the access type and optional RequestData. A parsed response stores byte 1 as SubFunction and any
 * bytes after it as SecuritySeed. A second constructor creates a confirmation from a known result
 * without parsing.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SecurityAccess
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai, byte[] message, int length) :
            base(ai, (byte)ServiceIdentifier.SecurityAccessResponse, ApplicationLayerBase.Result.Positive)
        {
            if (length < 2)
                MessageTooShort(length, "SecurityAccessType");

            SubFunction = message[1];

            // A response of exactly two bytes leaves SecuritySeed null rather than empty.
            if (length > 2)
            {
                int seedLength = length - 2;
                this.SecuritySeed = new byte[seedLength];
                Array.Copy(message, 2, SecuritySeed, 0, seedLength);
            }
        }

        /// <summary>
        /// Neither constructor sets this property; the parsed access type is held in SubFunction.
        /// </summary>
        public byte SecurityAccessType { get; set; }
        public byte[] SecuritySeed { get; set; }

        public ConfirmParams(ApciPlus.Utilities.AI ai, ApplicationLayerBase.Result result, byte? subFunction)
            : base(ai, (int)ServiceIdentifier.SecurityAccessResponse, result, subFunction)
        { }
    };

    public class RequestParams : BaseRequestParams
    {
        public byte SecurityAccessType;
        public byte[] RequestData;

        public override byte[] GetMessage(byte SI)
        {
            List<byte> msg = new List<byte>();
            msg.Add(SI);
            msg.Add(this.SecurityAccessType);
            // When RequestData is null, the request is two bytes.
            if (this.RequestData != null)
            {
                msg.AddRange(this.RequestData);
            }
            return msg.ToArray();
        }
    };
}
