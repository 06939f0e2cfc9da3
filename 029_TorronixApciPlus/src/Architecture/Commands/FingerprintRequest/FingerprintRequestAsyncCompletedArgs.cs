using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.FingerprintRequest
{
    /// <summary>
    /// Class for asynchronous fingerprint request event params
    /// </summary>
    // ReSharper disable InconsistentNaming
    // ReSharper disable once ClassNeverInstantiated.Global
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FingerprintRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    // ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// Written only in the constructor, so it is effectively read-only even though it is not
        /// marked readonly.
        /// </summary>
        private IFingerprintResults fingerprintResults;

        /// <summary>
        /// Initializes a new instance of the FingerprintRequestAsyncCompletedArgs class
        /// </summary>
        internal FingerprintRequestAsyncCompletedArgs(IFingerprintResults fingerprintResults, Exception e, bool cancelled,
            object userState)
            : base(e, cancelled, userState)
        {
            this.fingerprintResults = fingerprintResults;
        }

        /// <summary>
        /// Gets the fingerprint results for all fingerprint and node entities that was read
        /// </summary>
        public IFingerprintResults FingerprintResults
        {
            // The fingerprint results are guarded by the base completion checks.
            get
            {
                // Throws on cancel or error, so handlers should check Cancelled and Error before
                // reading, or catch the exception.
                RaiseExceptionIfNecessary();
                return fingerprintResults;
            }
        }
    }
}
