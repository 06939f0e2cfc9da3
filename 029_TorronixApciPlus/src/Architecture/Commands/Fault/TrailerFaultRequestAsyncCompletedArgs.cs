using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing trialer fault request event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class TrailerFaultRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Set once in the constructor and may be null when the trailer request failed or was
        /// cancelled.
        /// </summary>
        private ITrailerFaultResults faultResults;

        /// <summary>
        /// Initializes a new instance of the TrailerFaultRequestAsyncCompletedArgs class
        /// </summary>
        internal TrailerFaultRequestAsyncCompletedArgs(ITrailerFaultResults faultResult, Exception e, bool cancelled,
                                              object userState)
            : base(e, cancelled, userState)
        {
            faultResults = faultResult;
        }

        /// <summary>
        /// Gets the fault results.
        /// </summary>
        public ITrailerFaultResults FaultResults
        {
            // Trailer fault results are only readable after a successful completion.
            get
            {
                // Rethrows the stored error wrapped in TargetInvocationException, or throws
                // InvalidOperationException when cancelled.
                RaiseExceptionIfNecessary();
                return faultResults;
            }
        }
    }

}
