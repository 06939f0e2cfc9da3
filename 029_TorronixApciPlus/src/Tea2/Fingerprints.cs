/*
 * Mutable list of Fingerprint objects, exposed as an indexable view typed either as Fingerprint
 * or, through the interface, as IFingerprint.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    public class Fingerprints : IFingerprints
    {
        private readonly List<Fingerprint> fingerprints;

        public Fingerprints()
        {
            fingerprints = new List<Fingerprint>();
        }

        public Fingerprints(IEnumerable<Fingerprint> fingerprints)
        {
            // Copies the given sequence into a new list, so later changes to the caller's
            // collection do not show here.
            this.fingerprints = new List<Fingerprint>();
            this.fingerprints.AddRange(fingerprints);
        }

        public void Add(Fingerprint fingerprint)
        {
            fingerprints.Add(fingerprint);
        }

        public void AddRange(IEnumerable<Fingerprint> fingerprints)
        {
            this.fingerprints.AddRange(fingerprints);
        }

        public IIndexable<Fingerprint> FingerprintList { get { return fingerprints.ToIndexable(); } }

        IIndexable<IFingerprint> IFingerprints.FingerprintList { get { return fingerprints.Cast<IFingerprint>().ToIndexable(); } }
    }
}
