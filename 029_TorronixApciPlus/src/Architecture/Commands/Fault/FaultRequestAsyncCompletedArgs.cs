using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing fault request event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FaultRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Set once in the constructor and may be null on failure or cancellation.
        /// </summary>
        private IFaultResults faultResults;

        /// <summary>
        /// Initializes a new instance of the FaultRequestAsyncCompletedArgs class
        /// </summary>
        internal FaultRequestAsyncCompletedArgs(IFaultResults faultResult, Exception e, bool cancelled,
                                              object userState)
            : base(e, cancelled, userState)
        {
            faultResults = faultResult;
        }

        /// <summary>
        /// Gets the fault results.
        /// </summary>
        public IFaultResults FaultResults
        {
            // Fault results are guarded by the base completion state checks.
            get
            {
                // Throws InvalidOperationException if cancelled, or TargetInvocationException
                // wrapping Error if the request failed.
                RaiseExceptionIfNecessary();
                return faultResults;
            }
        }
    }
}
