using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.FingerprintRequest
{
    /// <summary>
    /// Class for asynchronous fingerprint request progress event params
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class FingerprintRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Constructor for FingerprintRequestProgressChangedArgs
        /// </summary>
        /// <param name="fingerprints">Fingerprints that are being read</param>
        /// <param name="progressPercentage">Progress percentage</param>
        /// <param name="userState">Depends on value passed to the async operation</param>
        internal FingerprintRequestProgressChangedArgs(IList<IFingerprints> fingerprints, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Keeps the caller's list instance, so handlers see the fingerprints as they are at
            // read time, not a snapshot.
            Fingerprints = fingerprints;
        }

        /// <summary>
        /// Fingerprints currently being read
        /// </summary>
        public IList<IFingerprints> Fingerprints { get; }
    }
}
