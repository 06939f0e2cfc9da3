using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.AcivateDtco
{
    /// <summary>
    /// Class for asynchronous DTCO activation event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class ActivateDtcoAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Assigned once in the constructor and may be null when activation failed or was
        /// cancelled.
        /// </summary>
        private IActivationResults activationResults;

        /// <summary>
        /// Initializes a new instance of the ActivateDtcoAsyncCompletedArgs class
        /// </summary>
        internal ActivateDtcoAsyncCompletedArgs(IActivationResults results, Exception error, bool cancelled,
            object userState)
            : base(error, cancelled, userState)
        {
            activationResults = results;
        }

        /// <summary>
        /// Gets the activation results.
        /// </summary>
        public IActivationResults ActivationResults
        {
            // Activation results are guarded by the base completion checks.
            get
            {
                // Throws InvalidOperationException when cancelled, and TargetInvocationException
                // wrapping Error on failure.
                RaiseExceptionIfNecessary();
                return activationResults;
            }
        }
    }
}
