/*
 * Reports an ISO 15765-2 network layer failure, keeping the primitive, result, AI and SI byte
 * alongside the message. Two constructors take caller text, and the third builds the text from
 * DefaultMessage.
 */
using System;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    public class Iso15765NetworkLayerException : Exception
    {
        /// <summary>
        /// As a public const, this text is copied into compiled callers, so a change reaches them
        /// only after they are rebuilt.
        /// </summary>
        public const string BaseMessage = "15765-2 error";

        /// <summary>
        /// Message of the constructor that takes none. {4:x2} prints the SI as two hex digits.
        /// </summary>
        private const string DefaultMessage = "{0}. Result: {1}. Primitive: {2}. AI: {3}. SI: {4:x2}.";

        private AI ai;

        private byte si;

        public Iso15765NetworkLayerException(Iso15765NetworkLayerPrimitive primitive, Result result, AI ai, byte si, string message)
            : base(message)
        {
            Primitive = primitive;
            Result = result;
            this.ai = ai;
            this.si = si;
        }

        public Iso15765NetworkLayerException(Iso15765NetworkLayerPrimitive primitive, Result result, AI ai, byte si, string message, Exception inner)
            : base(message, inner)
        {
            Primitive = primitive;
            Result = result;
            this.ai = ai;
            this.si = si;
        }

        /// <summary>
        /// Fills DefaultMessage with BaseMessage, result, primitive, AI and SI, in that order. An
        /// SI of 0x7 appears as "SI: 07.", while result, primitive and AI print through their
        /// ToString.
        /// </summary>
        public Iso15765NetworkLayerException(Iso15765NetworkLayerPrimitive primitive, Result result, AI ai, byte si, Exception inner)
            : this(primitive, result, ai, si, string.Format(DefaultMessage, BaseMessage, result, primitive, ai, si), inner)
        {
        }

        public Iso15765NetworkLayerPrimitive Primitive { get; }
        
        public Result Result { get; }
        
        public AI AI
        {
            get
            {
                return ai;
            }
        }

        public byte SI
        {
            get
            {
                return si;
            }
        }
    }
}
