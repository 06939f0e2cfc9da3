/*
 * Holds two identifier bytes as one value that is compared by content. Two pairs are equal only
 * when both bytes match.
 */
using System;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Outside code can only read the bytes, and the only way to set them is the constructor. The
    /// default value of this struct has both bytes zero.
    /// </summary>
    internal struct ServiceIdentifierPair : IEquatable<ServiceIdentifierPair>
    {
        private byte sI;
        private byte confirmSI;

        public ServiceIdentifierPair(byte ServiceId, byte ConfirmServiceId)
        {
            sI = ServiceId;
            confirmSI = ConfirmServiceId;
        }

        public byte SI
        {
            get
            {
                return sI;
            }
        }

        public byte ConfirmSI
        {
            get
            {
                return confirmSI;
            }
        }


        public override bool Equals(object obj)
        {
            // Boxed pairs compare by value. A null or any other type gives false.
            if (obj is ServiceIdentifierPair)
            {
                ServiceIdentifierPair other = (ServiceIdentifierPair)obj;

                return sI == other.sI && confirmSI == other.confirmSI;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Puts SI in bits 8 to 15 and ConfirmSI in bits 0 to 7, so (0x27, 0x67) hashes to
            // 0x2767. No two different pairs share a hash.
            return (sI << 8) | confirmSI;
        }


        /// <summary>
        /// Compares the same two bytes as the object overload but takes the pair directly, so no
        /// boxing is needed.
        /// </summary>
        public bool Equals(ServiceIdentifierPair other)
        {
            return sI == other.SI && confirmSI == other.ConfirmSI; ;
        }
    }
}
