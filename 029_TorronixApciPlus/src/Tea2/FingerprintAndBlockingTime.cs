/*
 * Pairs one fingerprint with the blocking time and response code returned for it. The fingerprint
 * is exposed both as a Fingerprint list and through the IFingerprints interface. Equality covers
 * the response code, the blocking time and the fingerprint sequence.
 */
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    public class FingerprintAndBlockingTime : IFingerprints
    {
        /// <summary>
        /// Constructor for use with cached fingerprint results
        /// </summary>
        public FingerprintAndBlockingTime(Fingerprint fingerprint, byte blockingTime, ResponseCode responseCode)
        {
            // The list always holds exactly this one entry, which may be null. The SingleOrDefault
            // reads below therefore return its type and identificator, or null.
            fingerprints = new List<Fingerprint>() { fingerprint };
            BlockingTime = blockingTime;
            ResponseCode = responseCode;
        }

        public ResponseCode ResponseCode { get; }
        public byte BlockingTime { get; }
        internal FingerprintType? FingerprintType { get { return fingerprints.SingleOrDefault()?.FingerprintType; } }
        internal byte? Identificator { get  { return fingerprints.SingleOrDefault()?.Identificator; } }

        public IIndexable<Fingerprint> FingerprintList { get { return fingerprints.ToIndexable(); } }
        private readonly List<Fingerprint> fingerprints;
        IIndexable<IFingerprint> IFingerprints.FingerprintList { get { return fingerprints.Cast<IFingerprint>().ToIndexable(); } }

        public override bool Equals(object obj)
        {
            // Uses as, so an instance of a derived type can compare equal to this one.
            FingerprintAndBlockingTime obkjAsFAB = obj as FingerprintAndBlockingTime;
            if (obkjAsFAB == null)
            {
                return false;
            }

            if (!this.ResponseCode.Equals(obkjAsFAB.ResponseCode))
            {
                return false;
            }

            if (!this.BlockingTime.Equals(obkjAsFAB.BlockingTime))
            {
                return false;
            }

            // Elements are compared through Fingerprint.Equals, which reads each decoded Date and
            // can throw if one cannot be decoded.
            return fingerprints.SequenceEqual(obkjAsFAB.fingerprints);
        }

        public override int GetHashCode()
        {
            // Fields are combined with plain XOR, so the type and identificator, already part of
            // the fingerprint hash, are mixed in a second time below.
            int hashCode = (this.BlockingTime.GetHashCode() ^ this.ResponseCode.GetHashCode());
            if (fingerprints != null)
            {
                hashCode ^= fingerprints.Sum(f => f.GetHashCode());
            }

            if (this.Identificator != null)
            {
                hashCode ^= (byte)this.Identificator;
            }

            if (this.FingerprintType != null)
            {
                hashCode ^= this.FingerprintType.GetHashCode();
            }

            return hashCode;
        }
    }
}
