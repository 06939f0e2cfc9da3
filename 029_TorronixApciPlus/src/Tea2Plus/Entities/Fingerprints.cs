/*
 * Groups an ordered list of fingerprints under one FingerprintType. The list is stored as passed,
 * not copied. Both the public FingerprintList and the interface one wrap it as an indexable view,
 * and the interface view casts each element to IFingerprint. Two instances are equal when they
 * have the same type and the same fingerprints in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class Fingerprints : Architecture.Entities.IFingerprints
    {
        // Private
        private readonly IList<Fingerprint> fingerprintList;

        public Fingerprints(FingerprintType type, IList<Fingerprint> fingerprint)
        {
            this.Type = type;
            this.fingerprintList = fingerprint;
        }

        public FingerprintType Type { get; private set; }
        public IIndexable<Fingerprint> FingerprintList => this.fingerprintList.ToIndexable();

        Torronix.ApciPlus.Utilities.IIndexable<Torronix.ApciPlus.Architecture.Entities.IFingerprint> Torronix.ApciPlus.Architecture.Entities.IFingerprints.FingerprintList => this.fingerprintList.Cast<Architecture.Entities.IFingerprint>().ToIndexable();

        public override bool Equals(object? obj)
        {
            if (obj is not Fingerprints objFingerprints ||
                !this.Type.Equals(objFingerprints.Type) ||
                !this.fingerprintList.SequenceEqual(objFingerprints.fingerprintList))
            {
                return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            // A null or empty list hashes to 0 whatever the type; otherwise the list hash is XORed
            // with the hash of the type.
            if (this.fingerprintList == null || this.fingerprintList.Count == 0)
            {
                return 0;
            }
            var fingerprintsHashCode = this.fingerprintList.ToArray().GetListHashCode();
            return this.Type.GetHashCode() ^
                fingerprintsHashCode;
        }
    }
}
