using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.FingerprintRequest
{
    /// <summary>
    /// Represents an intermediate status report of a fingerprint request.
    /// </summary>
    public class FingerprintRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FingerprintRequestProgress instance.
        /// </summary>
        /// <param name="fingerprints">Finderprints that has been received so far.</param>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal FingerprintRequestProgress(IList<IFingerprints> fingerprints, int progressPercentage)
        {
            // The list is kept by reference rather than copied, so its contents reflect the
            // sender's list at the time it is read.
            this.ProgressPercentage = progressPercentage;
            this.Fingerprints = fingerprints;
        }
        

        /// <summary>
        /// Current progress expressed as percent (100% equals is equal to 100).
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// List of fingerprints received so far.
        /// </summary>
        public IList<IFingerprints> Fingerprints { get; }
    }
}
