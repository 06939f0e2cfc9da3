/*
 * Holds the FingerprintAndBlockingTime entries of one fingerprint request and copies them onto a
 * node. Filling a vehicle always throws NotSupportedException. Filling a node adds each entry
 * unless the node already has one with the same fingerprint type and identificator.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2
{
    public class FingerprintResults : GenericResults<FingerprintAndBlockingTime>, IFingerprintResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FingerprintResults)));

        public FingerprintResults(IList<FingerprintAndBlockingTime> results) : base(results)
        {
        }

        [Obsolete("Not Supported in ApciMain")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported in ApciMain");
        }

        public void Fill(INode node)
        {
            // Each entry is checked against the node's list as it grows, so a repeat within these
            // results also throws. Entries added before the throw stay on the node.
            foreach (FingerprintAndBlockingTime fingerprintAndBlockingTime in list)
            {
                // The cast assumes every fingerprint set on the node is a
                // FingerprintAndBlockingTime; any other kind throws InvalidCastException.
                if (FingerprintTypeAlreadyExists(node.Fingerprints.Cast<FingerprintAndBlockingTime>(), fingerprintAndBlockingTime))
                {
                    throw log.Error(new ArgumentException($"FingerprintAndBlockingTime {fingerprintAndBlockingTime} already exists in node {node}."));
                }

                node.Fingerprints.Add(fingerprintAndBlockingTime);
            }
        }

        private bool FingerprintTypeAlreadyExists(IEnumerable<FingerprintAndBlockingTime> fingerprintAndBlockingTimeList, FingerprintAndBlockingTime fingerprintAndBlockingTime)
        {
            // Uses nullable comparison, so two entries that both have a null type and a null
            // identificator count as the same.
            return fingerprintAndBlockingTimeList.Any(f => f.FingerprintType.Equals(fingerprintAndBlockingTime.FingerprintType) && f.Identificator.Equals(fingerprintAndBlockingTime.Identificator));
        }
    }
}
