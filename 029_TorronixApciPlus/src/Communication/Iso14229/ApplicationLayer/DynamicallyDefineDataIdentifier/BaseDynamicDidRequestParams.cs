/*
 * Common request for the dynamically define data identifier service. GetMessage writes the service
 * id and the sub-function byte, then calls CompleteMessage so each subclass can append its own
 * fields. The DID is kept in a protected field that subclasses write into the message.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    public class BaseDynamicDidRequestParams : BaseRequestParams
    {
        protected UInt16 dynamicalDid;

        public UInt16 DynamicallyDefinedDataIdentifier
        {
            get { return dynamicalDid; }
            set { dynamicalDid = value; }
        }

        protected DynamicallyDefineDataIdentifierSubFunction subFunction;

        public DynamicallyDefineDataIdentifierSubFunction SubFunction
        {
            get { return subFunction; }
            set { subFunction = value; }
        }

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>();

            message.Add(SI);
            message.Add((byte)SubFunction);

            CompleteMessage(message);

            return message.ToArray();
        }


        /// <summary>
        /// Empty here, so the base class on its own produces a two-byte message.
        /// </summary>
        protected virtual void CompleteMessage(List<byte> message)
        {
        }
    }
}
