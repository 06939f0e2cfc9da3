/*
 * Holds fingerprint results and copies them into a node, refusing any whose Type the node already
 * has. Fill(INode) rereads the node's fingerprints on every pass, so a result added earlier in the
 * same loop also counts. If two results share a Type, the second throws ArgumentException and the
 * first stays added. Filling a vehicle always throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class FingerprintResults : GenericResults<Fingerprints>, IFingerprintResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FingerprintResults)));

        public FingerprintResults(IList<Fingerprints> results) : base(results)
        {
        }

        [Obsolete("Not Supported,Implemented due to Interface")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported,Implemented due to Interface");
        }

        public void Fill(INode node)
        {
            foreach (Fingerprints result in list)
            {
                IEnumerable<Fingerprints> fingerprints = node.Fingerprints.Cast<Fingerprints>();
                if (FingerprintsTypeAlreadyExists(fingerprints, result))
                {
                    throw log.Error(new ArgumentException(
                        $"Fingerprint {result} already exists in node {node}."));
                }

                node.Fingerprints.Add(result);
            }
        }

        /// <summary>
        /// Compares only Type, so a fingerprint with different content but an existing Type is
        /// still a duplicate.
        /// </summary>
        private bool FingerprintsTypeAlreadyExists(IEnumerable<Fingerprints> fingerprintsList,
            Fingerprints fingerprints)
        {
            return fingerprintsList.Where(x => x.Type.Equals(fingerprints.Type)).Any();
        }
    }
}
