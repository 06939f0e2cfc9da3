/*
 * Identifies a cached acknowledge by source address and PGN, with value equality so that two
 * separately built keys for the same pair find the same cache entry.
 */
using System;

namespace ElvaRo.Core.J1939.Engine
{
    class J1939AcknowledgeCacheKey : IJ1939AcknowledgeCacheKey, IEquatable<J1939AcknowledgeCacheKey>
    {
        public byte SourceAddress { get; }

        public int Pgn { get; }

        public J1939AcknowledgeCacheKey(byte sourceAddress, int pgn)
        {
            SourceAddress = sourceAddress;
            Pgn = pgn;
        }

        public bool Equals(J1939AcknowledgeCacheKey other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return SourceAddress == other.SourceAddress
                   && Pgn == other.Pgn;
        }

        /// <summary>
        /// Any other implementation of the key interface casts to null here, so it compares unequal
        /// even when its fields match.
        /// </summary>
        public bool Equals(IJ1939AcknowledgeCacheKey other)
        {
            return Equals(other as J1939AcknowledgeCacheKey);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as J1939AcknowledgeCacheKey);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the address by 397 before the XOR spreads it away from the PGN bits;
                // e.g. address 0x10 and PGN 0xFEEC give 6352 ^ 65260. Equal keys always hash equal
                // because both fields feed in.
                return (SourceAddress.GetHashCode() * 397) ^ Pgn;
            }
        }

        /// <summary>
        /// Static object.Equals returns true for two nulls and false for one null before it calls
        /// the overridden Equals, so neither operator throws on null operands.
        /// </summary>
        public static bool operator ==(J1939AcknowledgeCacheKey left, J1939AcknowledgeCacheKey right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(J1939AcknowledgeCacheKey left, J1939AcknowledgeCacheKey right)
        {
            return !Equals(left, right);
        }
    }
}
